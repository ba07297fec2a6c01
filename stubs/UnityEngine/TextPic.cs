/*
 * Stands in for TextPic, a third-party Unity UI Text that draws inline pictures: here a Text.
 */
public class TextPic : UnityEngine.UI.Text
{
}
