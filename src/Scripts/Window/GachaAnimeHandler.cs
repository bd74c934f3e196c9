/*
 * Relays two parameterless events, display header and hide header, to callbacks set through
 * write-only properties; each call does nothing while its callback is unset.
 */
using System;
using UnityEngine;

public class GachaAnimeHandler : MonoBehaviour
{
	Action _onDisplayHeader;
	Action _onHideHeader;

	public Action onDisplayHeader
	{
		set{ _onDisplayHeader = value; }
	}

	public Action onHideHeader
	{
		set{ _onHideHeader = value; }
	}

	public void DisplayHeader()
	{
		if(_onDisplayHeader != null)
		{
			_onDisplayHeader();
		}
	}

	public void HideHeader()
	{
		if(_onHideHeader != null)
		{
			_onHideHeader();
		}
	}
}
