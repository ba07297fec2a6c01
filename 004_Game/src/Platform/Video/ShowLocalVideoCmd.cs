/*
 * Shows this player's own camera in a battle image: as the next speaker's small preview, or
 * (useConvertUser) as the speaker's big picture, for which the room is turned to this player's
 * stream. Each frame the newest local frame is drawn into the image.
 */
using Game.Commands;
using Game.UI;
using player;
using UnityEngine;
using UnityEngine.UI;
using static Game.MyLog;

namespace Game.Platform.Video
{
    public class ShowLocalVideoCmd : BaseCommand
    {
        public Image image;
        public BattleMainUI ui;
        public Game.UI.BattlePlayerInfo info;
        public bool useConvertUser;
        Texture2D tex;

        public IVideo video { get { return ui.scene.video; } }

        protected override void OnStart()
        {
            base.OnStart();
            if (useConvertUser)
                video.ConvertUser(info.data.video_uid, info.data.video_sn, info.info.game_mode == (int)PlyMode.PM_doodle);
            else
                video.OnStartPreview();
            image.gameObject.SetActive(true);
        }

        protected override void OnUpdate(FrameTimer ft)
        {
            base.OnUpdate(ft);
            if (video == null || !video.HasAvailableLocalFrame())
                return;
            int width = video.GetLocalWidth();
            int height = video.GetLocalHeight();
            if (tex == null || tex.width != width || tex.height != height)
            {
                tex = Texture2D.CreateExternalTexture(width, height, ShowVideoCmd.GetFormat(), false, true, System.IntPtr.Zero);
                image.sprite = Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
                Log.Invoke("use local video ({0},{1})", width, height);
            }
            System.IntPtr data = video.GetLocalTextureData();
            if (data != System.IntPtr.Zero)
            {
                tex.LoadRawTextureData(data, width * height * 4);
                tex.Apply(false);
            }
            video.RecycleLocalTextureData();
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            if (!useConvertUser && video != null)
                video.OnStopPreView();
            if (image)
                image.gameObject.SetActive(false);
        }
    }
}
