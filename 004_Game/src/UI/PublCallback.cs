/*
 * Turns image callbacks from native code into a UI broadcast named "ImageScreenShot" carrying raw
 * image bytes. On Android the screenshot bytes come from a Java GetPhoto call; the iOS photo-pick
 * and save-to-album callbacks decode a Base64 string instead. Both paths send the same event, so
 * listeners handle them alike.
 */
using System;
using UnityEngine;
using Game.Platform;
namespace Game.UI
{
	public class PublCallback : MonoBehaviour
	{
        public void ImageScreenShot()
        {
            //画面截图
            AndroidJavaClass _jclass = new AndroidJavaClass("com.welnodor.screenshot.ScreenShot");
			// The pool's zero entry is passed as SafeCall's first argument in place of a result,
			// and the Java class object is disposed right after the call.
			byte[] yuvbytes = AndroidMgr.SafeCall<byte[]>(ArrayPool<byte>.zero, _jclass, "GetPhoto");
			_jclass.Dispose();
            MyLog.Log("ImageScreenShot ressult:{0}", yuvbytes.Length);
            Singleton <UIMgr>.singleton.BoradCast("ImageScreenShot", yuvbytes);
        }


		//拍照或相册选择回调
		void PickImageCallBack_Base64(string base64)
		{
			// Picked photos and album-save results use the same decoder, so a save message is
			// treated as Base64 image data too.
			IosImageCallBack(base64);
		}

		//保存到相册
		void SaveImageToPhotosAlbumCallBack(string msg)
		{
			IosImageCallBack(msg);
		}

		void IosImageCallBack(string str)
		{
			// Null or empty input is logged and dropped without a broadcast.
			if (string.IsNullOrEmpty(str))
			{
				MyLog.Log("IosImageCallBack str=''");
				return;
			}
			try
			{
				// Input that is not valid Base64 throws here; the catch logs it, and nothing is
				// broadcast.
				byte[] yuvbytes = System.Convert.FromBase64String(str);
				MyLog.Log("ImageScreenShot ressult:{0}", yuvbytes.Length);
				Singleton<UIMgr>.singleton.BoradCast("ImageScreenShot", yuvbytes);
			}
			catch(Exception ex)
			{
				MyLog.Log("IosImageCallBack FromBase64String ex={0}", ex.Message);
			}



		}
	}


}
