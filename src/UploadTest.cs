/*
 * Button-driven upload check: it reads a local JPEG through WWW, shows a loading alert and waits
 * 1.5 seconds. It then posts the bytes as the "photo" field through HTTPAPI. When the response
 * arrives, the alert is dismissed first and then a toast reports success or failure.
 */
using UnityEngine;
using System.Collections;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// Upload test.
	/// </summary>
	public class UploadTest : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			
		}
		// Update is called once per frame
		void Update () {
			
		}
		
		public void OnClickUploadBtn()
		{
			// Logging is switched on before the coroutine is started by name, so its log lines are
			// printed.
			LogUtil.LOG_PRINT = true;
			StartCoroutine("UploadScreenShot");
		}
		
        IEnumerator UploadScreenShot()
        {                     
            LogUtil.Log("UploadScreenShot...............s");
            
		    WWW www = new WWW("file:////Users/tester/Downloads/test.jpg");
            yield return www;
			UILoadAlertView loadAlertView = UILoadAlertView.Create()
				.SetInfo("正在上传截图...")
				.Show();
			
			yield return new WaitForSeconds(1.5f); 
            HTTPAPI.UploadScreenShot(delegate(HTTPResponseBean httpReps) 
			{
				// The result is handled only after the dismiss animation's callback runs, so the
				// toast does not overlap the loading alert.
				loadAlertView.Dismiss(delegate(){
				  HandleUploadScreenShot(httpReps);
				});				
            },
			"photo",www.bytes,"test.jpg");
                                      
          // Logged right after the request is issued, before the response callback runs.
          LogUtil.Log("UploadScreenShot...............e");
        }
		
		private void HandleUploadScreenShot(HTTPResponseBean httpReps)
		{
			if(httpReps.isSuccess)
			{
				// The explicit cast throws InvalidCastException if data holds a non-string value.
				string imgid = (string)httpReps.data;
				LogUtil.Log("imgid = "+imgid);
				UIToastAlertView .Create()
					.SetInfo("上传成功：imgid = "+imgid)
					.Show();
			}else
			{
				UIToastAlertView .Create()
					.SetInfo("上传失败："+httpReps.desc)
					.Show();
			}
		}
	}
}
