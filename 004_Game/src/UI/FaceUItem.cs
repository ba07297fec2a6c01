/*
 * Drives one face-effect entry in the list built by FaceUUI. init reads the effect's config by ID,
 * shows a download icon when the effect is not on the device, and marks the entry as in use when
 * it matches FaceUCore.curChoiceFaceU. A click either starts a download, whose callback clears the
 * loading state, or toggles the effect through faceUShow. faceUShow keeps FaceUCore's shared
 * selection, label and highlight references pointing at one entry at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class FaceUItem : View
    {
        public GameObject downLoadIcon;
        public GameObject loadingIcon;
        public GameObject selectImage;
        public RawImage icon;
        public Text price;

        public Text showName;
        /// <summary>
        /// Config table id; must be set before init, which looks the entry up with it.
        /// </summary>
        public int ID;
        public int State;

        private bool existPath = false;
        private FaceUConfig faceU = null;
        private string faceUID = String.Empty;
        private string iconPath = "Image/FaceU/";

        private string trialText = "限时试用";
        private string inUseText = "使用中";

        void Start()
        {
            // FaceUUI parents the item after instantiating it, and SetParent keeps the world
            // transform by default, which can change localScale; Start runs afterwards and forces
            // the scale back to 1.
            this.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }

        public void init()
        {
            // With no effect chosen, a stale label reference from an earlier list is dropped.
            if (FaceUCore.curChoiceFaceU == null)
                FaceUCore.tempFaceUText = null;
            FaceUConfig FaceU = TableMgr.singleton._FaceU_Config.GetItemByID(ID);
            this.faceUID = FaceU.faceu;
            this.existPath = ResourceFaceU.faceuPathExists(faceUID);

            if (!this.existPath)
            {
                downLoadIcon.SetActive(true);             
            }
            SetIcon();
            showName.gameObject.SetActive(true);
            price.transform.parent.gameObject.SetActive(false);

            // This entry is the current choice, so it registers its label and highlight for
            // another entry to reset later.
            if (FaceUCore.curChoiceFaceU != null && FaceUCore.curChoiceFaceU == faceUID)
            {
                selectImage.SetActive(true);
                showName.text = inUseText;             
                FaceUCore.tempFaceUText = showName;
                FaceUCore.tempFaceSelect = selectImage;

            }
            else 
            {
                selectImage.SetActive(false);
                showName.text = trialText;
            }
        }
        public void SetIcon()
        {
            resources.LoadImage(icon, iconPath + faceUID);
        }

        public void OnFaceUClick()
        {
            // Clicks are ignored while this effect is still downloading.
            if (String.IsNullOrEmpty(faceUID) || FaceUCore.getDownloadState(faceUID)) return;

            // Presence is checked again because a download may have finished since init.
            this.existPath = ResourceFaceU.faceuPathExists(faceUID);
            if (this.existPath)
            {
                faceUShow();
            }
            else
            {
                downLoad(faceUID);
            }         
        }

        public void faceUShow()
        {
            BattleScene scene = (BattleScene)SceneMgr.singleton.curScene;
            
            // Clicking the chosen entry turns the effect off and clears the shared selection.
            if (FaceUCore.curChoiceFaceU == faceUID)
            {
                FaceUCore.tempFaceSelect = null;
                FaceUCore.tempFaceUText = null;
                FaceUCore.curChoiceFaceU = null;
                showName.text = trialText;
                selectImage.SetActive(false);
                FaceUCore.FaceUStop();
            }
            else
            {
               
                FaceUCore.curChoiceFaceU = faceUID;
                string faceUPath = ResourceFaceU.faceuPathWithFaceID(faceUID, OnFaceUDownloadOK);
                showName.text = inUseText;
                selectImage.SetActive(true);

                // The entry that was selected before is reset, and this entry then takes its place
                // in the shared references.
                if (FaceUCore.tempFaceUText != null)
                    FaceUCore.tempFaceUText.text = trialText;

                if (FaceUCore.tempFaceSelect != null)
                    FaceUCore.tempFaceSelect.SetActive(false);

                FaceUCore.tempFaceUText = showName;
                FaceUCore.tempFaceSelect = selectImage;

                FaceUCore.FaceUPlay(faceUID);
            }
        }

        public void OnFaceUBeautyClick()
        {
            BattleScene scene = (BattleScene)SceneMgr.singleton.curScene;
            // The face effect is stopped before beauty mode is turned on.
            scene.video.StopFaceu();            
            scene.video.OpenBeauty(true);
        }

        /// <summary>
        /// Marks the id as downloading so that clicks and FaceUPlay ignore it until
        /// OnFaceUDownloadOK runs.
        /// </summary>
        public void downLoad(string FaceU_ID)
        {
            downLoadIcon.SetActive(false);
            loadingIcon.SetActive(true);
            FaceUCore.setDownloadState(FaceU_ID, true);
            string faceUPath = ResourceFaceU.faceuPathWithFaceID(FaceU_ID, OnFaceUDownloadOK);
        }
        public void OnFaceUDownloadOK()
        {
            FaceUCore.setDownloadState(faceUID, false);
            loadingIcon.SetActive(false);
        }
        void Update()
        {
          
        }
    }
}
