/*
 * Receives layer state changes from Java as integers and casts them to LanrarioLayerState. It then
 * posts the user's action to the main thread executor, so the action runs in a later Update rather
 * than on the thread Java called from.
 */
using UnityEngine;
using System;
using GalneLia;

public class LanrarioOnLayerStateChangedListener : AndroidJavaProxy
{
	Action<LanrarioLayerState, LanrarioLayerState> layerStateChanged;

	public LanrarioOnLayerStateChangedListener(Action<LanrarioLayerState, LanrarioLayerState> layerStateChanged) : base("com.lanrario.sdk.Lanrario$OnLayerStateChangedListener")
	{
		this.layerStateChanged = layerStateChanged;
	}

	void onLayerStateChanged(int oldState, int newState){

		if (layerStateChanged != null) {
			Lanrario.mainThreadExecuter.Post (()=>{
				layerStateChanged((LanrarioLayerState) oldState, (LanrarioLayerState) newState);
			});
		}
	}

	internal bool equals (AndroidJavaObject other)
	{
		return base.equals(other);
	}
}
