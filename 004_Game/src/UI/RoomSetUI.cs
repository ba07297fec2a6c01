/*
 * Lets the player pick a room type from a wrapping carousel and send CreateRoom with it. room_id
 * starts at 1, and CreateImp creates one character icon per pos_list anchor. Each change of
 * room_id refreshes those icons from the room's per-role counts and reloads the carousel images
 * for the neighbouring ids. UpdateRoomIcon wraps any id outside 1 through AllGetRoomCount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RoomSetUI : View
    {
        public RawImage cur_image;
        public RawImage per_image;
        public RawImage next_image;
        [SerializeField]
        private Animation btnAnimation;
        [SerializeField]
        private string animationName;
        [SerializeField]
        private RawImage imageLeft;

        /// <summary>
        /// Filled in CreateImp; anchors whose icon fails to instantiate are skipped, so indexes can
        /// fall behind pos_list.
        /// </summary>
        List<CharIcon> icon_list = new List<CharIcon>();
        public List<Transform> pos_list = new List<Transform>();

        private int room_id = 1;

        void Start()
        {

        }
        void Update()
        {

        }

        protected override void CreateImp(object val)
        {
            for (int i = 0; i < pos_list.Count; ++i)
            {
                GameObject char_icon = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/CharacterIconSmall", pos_list[i]);
                if (char_icon == null)
                    continue;
                CharIcon icon = char_icon.GetComponent<CharIcon>();

                icon_list.Add(icon);
            }

            UpdateRoomSet(room_id);
            UpdateRoomIcon(room_id, cur_image);
            UpdateRoomIcon(room_id -1, per_image);
            UpdateRoomIcon(room_id + 1, next_image);
        }

        public void UpdateRoomSet(int id)
        {
            ServerListSysData set = Player.Me.GetRoomById(id);
            if (set == null)
                return;

            // Role i maps to player table id i+1; a count of 0 or less still shows the icon, but
            // disabled.
            for (int i = 0; i < set.players.Length && i < icon_list.Count; ++i)
            {
                Player_TableItem role_item = TableMgr.singleton._Player_Table.GetItemByID(i + 1);
                if (role_item == null)
                    continue;

                icon_list[i].SetCharIcon(role_item.icon, set.players[i], role_item.nameid);
                if (set.players[i] <= 0)
                {
                    icon_list[i].SetDisable(true);
                }
                else
                {
                    icon_list[i].SetDisable(false);
                }
            }
        }

        void UpdateRoomIcon(int id,RawImage image)
        {
           
            // Wraps by one step: with 3 rooms, id 0 becomes 3 and id 4 becomes 1.
            if (id <=0)
            {
                id = Player.Me.AllGetRoomCount();
            }
            else if (id > Player.Me.AllGetRoomCount())
            {
                id = 1;
            }
            ServerListSysData set = Player.Me.GetRoomById(id);
            if (set == null)
                return;
            resources.LoadImage(image, set.icon);
        }

        public void OnConfirmClick()
        {
            Player.Me.SendR("CreateRoom", room_id);

            UIMgr.singleton.Close(window);
        }

        public void OnCancelClick()
        {
            UIMgr.singleton.Close(window);
        }

        public void OnLeftClick()
        {
            // Steps forward with wrap-around, e.g. from 3 to 1 when there are 3 rooms.
            room_id++;
            if (room_id > Player.Me.AllGetRoomCount())
            {
                room_id = 1;
            }
            UpdateRoomSet(room_id);
           
            PlayAnimation(btnAnimation, animationName, false);
            UpdateRoomIcon(room_id-1, per_image);
            UpdateRoomIcon(room_id, cur_image);
            UpdateRoomIcon(room_id + 1, next_image);
        }

        public void OnRightClick()
        {
            // Steps back with wrap-around. The images here are loaded one slot further along
            // (imageLeft, per_image, cur_image) than in OnLeftClick, matching the animation played
            // with its flag set to true.
            room_id--;
            if (room_id <= 0)
            {
                room_id = Player.Me.AllGetRoomCount();
            }
            UpdateRoomSet(room_id);
    
            PlayAnimation(btnAnimation, animationName, true);
            UpdateRoomIcon(room_id - 1, imageLeft);
            UpdateRoomIcon(room_id, per_image);
            UpdateRoomIcon(room_id + 1, cur_image);
        }
    }
}
