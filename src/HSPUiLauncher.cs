/*
 * A singleton that launches and queries native views by passing HSPUiUri indexes to the bridge. It
 * is created lazily on first access. UI event listeners are kept in a shared set in
 * HSPEventListener rather than on the instance.
 */
using NE.Hsp;
using System;
using System.Collections.Generic;

public class HSPUiLauncher
{
	private static HSPUiLauncher instance;

	public interface HSPUiEventListener
	{
		void OnShow();
		void OnHide();
		void OnClose();
	}

	public static HSPUiLauncher GetInstance()
	{
		if (instance == null) { 
			instance = new HSPUiLauncher();
		}
		return instance;
	}

	public bool Launch(HSPUiUri uiUri)
	{
		// A null uri, such as the null that GetUiUri returns on failure, is reported as false
		// without calling the bridge.
		if ( uiUri == null )
			return false;

		return HspNativeBridge.UiGet<bool>( 0, uiUri._index );
	}

	public HSPUiUri GetCurrentView()
	{
		return new HSPUiUri( HspNativeBridge.UiGet<int>( 1 ) );
	}

	public void CloseAllView()
	{
		HspNativeBridge.UiCall( 0, null );
	}

	public bool IsShow()
	{
		return HspNativeBridge.UiGet<bool>( 2 );
	}

	public void AddUiEventListener(HSPUiEventListener listener)
	{
		HSPEventListener.sUiEventListnerSet.Add(listener);
	}
	
	public void RemoveUiEventListener(HSPUiEventListener listener)
	{
		// Removal is guarded by Contains, so removing a listener that was never added does
		// nothing.
		if(HSPEventListener.sUiEventListnerSet.Contains(listener)) {
			HSPEventListener.sUiEventListnerSet.Remove(listener);
		}
	}
}
