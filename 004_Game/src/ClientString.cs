/*
 * Looks up localized text by id in the string table. A valid color id wraps the text in a color
 * tag from the color table. Any arguments are then formatted into the text.
 */
namespace Game
{
	public class ClientString : Singleton<ClientString>
	{
		private const string COLOR_FORMAT = "<color=#{0}>{1}</color>";

		// <summary>
		// 根据Id获取本地化字符
		// </summary>
		public string GetClientString(int id, params object[] args)
		{
			var strItem = TableMgr.singleton._String.GetItemByID(id);
			if (strItem == null)
			{
				// An unknown id gives an empty string, and its arguments are ignored.
				return string.Empty;
			}
			var str = AssignColor(strItem);
			return string.Format(str, args);
		}

		// <summary>
		//根据Id分配颜色
		// </summary>
		private string AssignColor(String_TableItem strItem)
		{
			if (strItem == null || string.IsNullOrEmpty(strItem.m_value))
			{
				return string.Empty;
			}
			// A color id of -1 means plain text; a color id missing from the table logs an error
			// and also falls back to plain text.
			if (strItem.m_colorid == -1)
			{
				return strItem.m_value;
			}
			var colorItem = TableMgr.singleton._colorTable.GetItemByID(strItem.m_colorid);
			if (colorItem == null)
			{
				MyLog.LogError.Invoke("TableMgr.singleton._colorTable not fount colorid={0}", strItem.m_colorid);
				return strItem.m_value;
			}
			return string.Format(COLOR_FORMAT, colorItem.m_color, strItem.m_value);
		}
	}
}
