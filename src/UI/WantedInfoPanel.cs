//*************************************************************************
//	创建日期:	2016-8-9 11:13
//	文件名称:	WantedInfoPanel.cs
//	说    明:	格斗情报界面
//*************************************************************************
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
	/// <summary>
	/// Adds no members; all of its behaviour comes from UIPanelBase.
	/// </summary>
	public class WantedInfoPanel : UIPanelBase
	{



	}
}
