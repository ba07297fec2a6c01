/*
 * Command that shows a remote player's video in the battle UI. OnStart and every OnUpdate call
 * TryStart, which asks the scene's video object to convert that player's video once the UI reports
 * it is in the video room. Each update that has a frame copies it into the big video view's
 * texture and hides the loading view. OnEnd hides both views.
 */
using Game.Commands;
using Game.UI;
using static Game.MyLog;
using player;
using UnityEngine;

namespace Game.Platform.Video
{
    public class ShowVideoCmd : BaseCommand
    {
        public BattleMainUI ui;
        public Game.UI.BattlePlayerInfo info;
        bool hasStart;

        public IVideo video { get { return ui.scene.video; } }

        /// <summary>
        /// RGBA32 uses four bytes per pixel, which the byte count passed to LoadRawTextureData in
        /// OnUpdate assumes.
        /// </summary>
        public static TextureFormat GetFormat()
        {
            return TextureFormat.RGBA32;
        }

        protected override void OnStart()
        {
            base.OnStart();
            TryStart();
            if (!hasStart)
            {
                Log.Invoke("name:{0},pos:{1} video not ready", ui.mMyInfo.info.name, ui.mMyInfo.ply_id);
            }
            if (ui.video_loading_ui && info.info.game_mode == (int)PlyMode.PM_doodle)
            {
                ui.video_loading_ui.SetActive(true);
            }
        }

        public void TryStart()
        {
            if (!hasStart && ui.inVideoRoom)
            {
                // The flag is set before the video_sn check, so a missing video_sn is logged once
                // and never retried.
                hasStart = true;
                if (string.IsNullOrEmpty(info.data.video_sn))
                {
                    LogError.Invoke("ShowVideoCmd video_sn = null {0},pos:{1}", info.data.video_uid, info.pos);
                }
                else
                {
                    // The last argument depends on the local player's game mode, not on the shown
                    // player's.
                    video.ConvertUser(info.data.video_uid, info.data.video_sn, Player.Me.data.baseInfo.game_mode == (int)PlyMode.PM_doodle);//获取该player的视频数据
                }
            }
        }

        protected override void OnUpdate(FrameTimer ft)
        {
            base.OnUpdate(ft);
            TryStart();
            if (ui.video_big_ui && video != null && video.HasAvailableFrame())
            {
                if (ui.video_loading_ui && ui.video_loading_ui.gameObject.activeSelf)
                {
                    ui.video_loading_ui.SetActive(false);
                }
                if (!ui.video_big_ui.gameObject.activeSelf && info.info.game_mode == (int)PlyMode.PM_doodle)
                {
                    ui.video_big_ui.gameObject.SetActive(true);
                }
                Texture2D tex = ui.video_big_ui.texture as Texture2D;
                int height = video.GetHeight();
                int width = video.GetWidth();
                // The texture is rebuilt only when absent or when the frame size changes, and the
                // old one is destroyed first so it is not left behind.
                if (tex == null || tex.width != width || tex.height != height)
                {
                    if (tex != null)
                    {
                        UnityEngine.Object.Destroy(tex);
                    }
                    tex = Texture2D.CreateExternalTexture(width, height, GetFormat(), false, true, System.IntPtr.Zero);
                    ui.video_big_ui.texture = tex;
                    Log.Invoke("use remote video ({0},{1})", width, height);
                }
                if (tex)
                {
                    System.IntPtr data = video.GetTextureData();
                    if (data != System.IntPtr.Zero)
                    {
                        // Byte count is width × height × 4; a 640×480 frame copies 1,228,800
                        // bytes.
                        tex.LoadRawTextureData(data, video.GetWidth() * video.GetHeight() * 4);
                        tex.Apply(false);
                    }
                    // Called whenever the texture exists, even when no frame data was returned.
                    video.RecycleTextureData();
                }
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            if (ui.video_loading_ui)
            {
                ui.video_loading_ui.SetActive(false);
            }
            if (ui.video_big_ui)
            {
                ui.video_big_ui.gameObject.SetActive(false);
            }
            Log.Invoke("end show video");
        }
    }
}
