/*
 * Reacts to Vuforia tracking events for the image target on this GameObject by swapping AR content
 * held in the static PublicCache. When a target is found, the previous content is torn down: the
 * separate model in _SModelAction and every action in _QCARActions get TrackLost. New content is
 * then created according to the target's name: a separate cat model, one or more 3D videos, or a
 * footprint model scaled to the map. _TrackName records the current target so that only its own
 * loss hides content. Start must create the shared list before any handler adds to it, and
 * OnDestroy releases everything.
 */
using UnityEngine;
using Vuforia;
using System.Collections.Generic;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// 图片标记要显示的对象,持续显示,不关闭
	/// </summary>
	public class ImageTrackerCommand :MonoBehaviour,ITrackableEventHandler
	{
		/// <summary>
		/// Vuforia behaviour on the same GameObject; if it is missing, no handler is registered and
		/// no tracking events reach this component.
		/// </summary>
		private TrackableBehaviour mTrackableBehaviour;
		
		private static Dictionary<string,int> pMarkerActionDics;
		
		private static Dictionary<string,int> pKeepOnMarkerActionDics;

		void Start()
		{			
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			
			// The list is static and shared by every instance, so it is only created when null and
			// later instances reuse the existing one.
			if( PublicCache._QCARActions == null )
				PublicCache._QCARActions = new List<QCARAction>();
		}
		
		/// <summary>
		/// DETECTED, TRACKED and EXTENDED_TRACKED count as found. Any other status counts as lost
		/// only when this target is the one recorded in _TrackName, so losing a target that is not
		/// current leaves the other target's content alone.
		/// </summary>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				OnTrackingFound();
				// The name is recorded only after the handlers have run, and cleared when that same
				// target is lost; a late lost event of an earlier target leaves the newer content.
				PublicCache._TrackName = mTrackableBehaviour.TrackableName;
			}
			else if (PublicCache._TrackName == mTrackableBehaviour.TrackableName)
			{
				OnTrackingLost();
				PublicCache._TrackName = null;
			}
		}
		
		/// <summary>
		/// Previous content is hidden and dropped before new content is created, so only one
		/// marker's content exists at a time. Names not listed in the switch clear the old content
		/// and create nothing.
		/// </summary>
		private void OnTrackingFound()
		{
			LogUtil.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
			
			if(PublicCache._SModelAction!=null)
			{
				PublicCache._SModelAction.TrackLost(); //隐藏i猫的小卡片，避免大地图启动时冲突
				PublicCache._SModelAction = null;
			}
			//V4.0追踪到新标记时,重置运行中的所有QCARAction
			if(PublicCache._QCARActions!=null)
			{
				// Each action is told TrackLost before its reference is dropped and the list is
				// emptied.
				for(int i=0;i<PublicCache._QCARActions.Count;i++)
				{
					PublicCache._QCARActions[i].TrackLost();
					PublicCache._QCARActions[i] = null;
				}
				PublicCache._QCARActions.Clear();			
			}
			 
			// The explicit cast throws InvalidCastException if the trackable is not an
			// ImageTarget.
			ImageTarget imgTarget = (ImageTarget)mTrackableBehaviour.Trackable; 
			LogUtil.Log("image size: "+imgTarget.GetSize());

	        // "Cat" and "BlankCat" both lead to the separate model. Every BigMap name shares one
	        // handler, which picks a position from the name.
	        switch(mTrackableBehaviour.TrackableName) {
	        case "Cat": HandleTrackMarkerSCat(mTrackableBehaviour);break;
	        case "BlankCat": HandleTrackMarkerBlankCat(mTrackableBehaviour);break;
	        case "ManHanQuanXi": HandleTrackMarkerManHanQuanXi(mTrackableBehaviour);break;
	        case "LangShiNingZuoHua":HandleTrackMarkerLangShiNingZuoHua(mTrackableBehaviour);break;
	        case "CiNingGong": HandleTrackMarkerCiNingGong(mTrackableBehaviour);break;
	        case "ZhengDaGuangMing": HandleTrackMarkerZhengDaGuangMing(mTrackableBehaviour);break;
	        case "ZuiMengDiHuang": HandleTrackMarkerZuiMengDiHuang(mTrackableBehaviour);break;
	        case "ZhengHe": HandleTrackMarkerZhengHe(mTrackableBehaviour);break;
	        case "BigMap":
	        case "BigMap_TaiHeMen":
	        case "BigMap_TaiHeDian":
	        case "BigMap_QianQingGong":
	        case "BigMap_YuHuaYuan":
	        case "BigMap_CiNingGong":
	        case "BigMap_ZhenBaoGuan":
	        case "BigMap_YangXinDian": HandleTrackMarkerBigMap(mTrackableBehaviour);break;
	        default: break;
	        }
		}

		/// <summary>
		/// The separate model of this marker is only moved, not hidden, and it stays in
		/// _SModelAction. The list actions are hidden and cleared whether or not they belong to
		/// this marker.
		/// </summary>
		private void OnTrackingLost()
		{
			LogUtil.Log("Trackable "+mTrackableBehaviour.TrackableName);		
			if(PublicCache._SModelAction!=null && PublicCache._SModelAction.GetMarkerName()==mTrackableBehaviour.TrackableName)
			{
				//丢失小卡片目标时，需要移动模型位置[因为左右相机第一次不显示在同一个位置，不得已而为之，否则会显示在右上角]
				if( mTrackableBehaviour.TrackableName=="Cat" || mTrackableBehaviour.TrackableName=="BlankCat" )
				{
					PublicCache._SModelAction.UpdateModel(new Vector3(-100f,-400f,4000f),new Vector3(0f,0f,0f),new Vector3(1024f,1024f,1024f));
				}		
			}
			//V4.0丢失后,隐藏所有QCARAction
			if(PublicCache._QCARActions!=null)
			{
				LogUtil.Log("QCARAction Count:"+PublicCache._QCARActions.Count);
				for(int i=0;i<PublicCache._QCARActions.Count;i++)
				{
					PublicCache._QCARActions[i].TrackLost();
					PublicCache._QCARActions[i] = null;
				}
				PublicCache._QCARActions.Clear();			
			}
		}

		/// <summary>
		/// Hides and drops all shared content, sets the list to null and clears _TrackName, so the
		/// next Start creates a fresh list.
		/// </summary>
		void OnDestroy()
		{
			if(PublicCache._SModelAction!=null)
			{
				PublicCache._SModelAction.TrackLost();
				PublicCache._SModelAction = null;
			}
			
			if(PublicCache._QCARActions!=null)
			{
				for(int i=0;i<PublicCache._QCARActions.Count;i++)
				{
					PublicCache._QCARActions[i].TrackLost();
					PublicCache._QCARActions[i] = null;
				}
				PublicCache._QCARActions.Clear();	
				PublicCache._QCARActions = null;
			}	
			
			PublicCache._TrackName = null;
			mTrackableBehaviour = null;
			LogUtil.Log("OnDestroy : "+GetType().Name);
		}		
		
		
		/// <summary>
		/// 处理识别后的模型 Marker 动作, 这里应处理模型开启 
		/// </summary> 
		private void HandleTrackMarkerCat(TrackableBehaviour trackable)
		{
			ModelAction modelAction = ModelAction.Create(
				"CatModel",
				trackable,
				"Action001",
				new Vector3(0f,0f,0f),
				new Vector3(-10,180f,0.0f),
				new Vector3(1f,1,1f));

			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(modelAction);
		}
		

		/// <summary>
		/// The model goes into _SModelAction rather than the list, so OnTrackingLost does not hide
		/// it. It is only hidden by the next found event or by OnDestroy.
		/// </summary>
		private void HandleTrackMarkerSCat(TrackableBehaviour trackable)
		{
			SeparateModelAction modelAction = SeparateModelAction.Create(
				"SCatModel",
				trackable,
				"Action001",
				new Vector3(0f,0f,0f),
				new Vector3(-10,180f,0.0f),
				new Vector3(1f,1,1f));
			
			//V4.0:追加,避免动画重播
			PublicCache._SModelAction = modelAction;
		}
		
		private void HandleTrackMarkerBlankCat(TrackableBehaviour trackable)
		{
			HandleTrackMarkerSCat(trackable);
		}
		
		/// <summary>
		/// Each video handler creates a single Video3DAction from one path and adds it to the
		/// shared list, so the next found or lost event hides it.
		/// </summary>
		private void HandleTrackMarkerManHanQuanXi(TrackableBehaviour trackable)
		{
			Video3DAction videoAction = Video3DAction.Create(
				 trackable,
				 "MP4/ManHanQuanXi.mp4",
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}		
		
		private void HandleTrackMarkerLangShiNingZuoHua(TrackableBehaviour trackable)
		{
			Video3DAction videoAction = Video3DAction.Create(
				 trackable,
				 "MP4/LangShiNingZuoHua.mp4",
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}
		
		private void HandleTrackMarkerCiNingGong(TrackableBehaviour trackable)
		{
			Video3DAction videoAction = Video3DAction.Create(
				 trackable,
				 "MP4/CiNingGong.mp4",
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}
		
		private void HandleTrackMarkerZhengDaGuangMing(TrackableBehaviour trackable)
		{
			Video3DAction videoAction = Video3DAction.Create(
				 trackable,
				 "MP4/ZhengDaGuangMing.mp4",
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}
		
		private void HandleTrackMarkerZuiMengDiHuang(TrackableBehaviour trackable)
		{
			string[] videoPaths = new string[]{
				"MP4/ZuiMengDiHuang_ZhuDi.mp4",
				"MP4/ZuiMengDiHuang_HongZhi.mp4",
				"MP4/ZuiMengDiHuang_YongZheng.mp4",
				"MP4/ZuiMengDiHuang_GuangXu.mp4"};
			
			// All four paths go into a single action, which takes one list slot.
			MuchVideo3DAction videoAction = MuchVideo3DAction.Create(
				 trackable,
				 videoPaths,
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}
		
		private void HandleTrackMarkerZhengHe(TrackableBehaviour trackable)
		{
            Video3DAction videoAction = Video3DAction.Create(
				 trackable,
				 "MP4/ZhengHe.mp4",
				 true);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(videoAction);
		}
		
		//大地图上的处理
		private void HandleTrackMarkerBigMap(TrackableBehaviour trackable)
		{
			// The toast is shown on every found event for a map target, including re-detection
			// after a loss.
			UIToastAlertView.Create()
				.SetInfo("找找地图上的猫爪，点击试试吧")
				.Show();
			
			// Reads the field rather than the parameter; both are the same object when called from
			// OnTrackingFound.
			ImageTarget imgTarget = (ImageTarget)mTrackableBehaviour.Trackable;
			Vector3 origSize = imgTarget.GetSize();
			
			float newimgHeight = 488.8f;
			
			// Example: a target 244.4 high gives scale 488.8/244.4 = 2.0, applied to x and z while
			// y stays 0.1. A height of zero gives infinity under float division.
			float scale = newimgHeight/origSize.y;//新尺寸 除以旧尺寸得到缩放比例
			Vector3 pos = new Vector3(0f,0f,0f);
			Vector3 rotate = new Vector3(0f,0f,0f);
			Vector3 size = new Vector3(scale,0.1f,scale);
			
			//如果请求的标记是小地图,则调整模型位置
			switch(trackable.TrackableName)
			{
				// Offsets lie on the x–z plane with y always 0; "BigMap" and any unmatched name
				// keep the origin.
				case "BigMap":pos = new Vector3(0f,0f,0f);break;			
				case "BigMap_TaiHeMen":pos = new Vector3(0,0,1.36f);break;
			case "BigMap_TaiHeDian":pos = new Vector3(0.015f,0,0.338f);break;			
			case "BigMap_QianQingGong":pos = new Vector3(0f,0,-2.32f);break;
			case "BigMap_YuHuaYuan":pos = new Vector3(0.01f,0,-3.52f);break;
			case "BigMap_CiNingGong":pos = new Vector3(2.02f,0,-1.42f);break;
			case "BigMap_ZhenBaoGuan":pos = new Vector3(-1.375f,0,-0.75f);break;			
			case "BigMap_YangXinDian":pos = new Vector3(0.51f,0,-0.96f);break;			
			default:break;
			}
			
			// Added to the shared list like the videos, so it is hidden on the next lost or found
			// event.
			SimpleModelAction modelAction = SimpleModelAction.Create(
				"CatFootprintsModel",
				trackable,
				pos,
				rotate,
				size);
			
			//V4.0:追加,避免动画重播
			PublicCache._QCARActions.Add(modelAction);
		}	

		
	}
	
}
