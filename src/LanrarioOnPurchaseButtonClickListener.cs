/*
 * After logging a purchase button click, passes the string field named data from the Java object
 * to the supplied action. With a null action it only logs.
 */
using UnityEngine;
using System;

public class LanrarioOnPurchaseButtonClickListener : AndroidJavaProxy
{
	Action<string> purchaseButtonClick;
	
	public LanrarioOnPurchaseButtonClickListener(Action<string> purchaseButtonClicked) : base("com.lanrario.sdk.UnityPurchaseButtonObserver")
	{
		this.purchaseButtonClick = purchaseButtonClicked;
	}
	
	void onPurchaseButtonClick(AndroidJavaObject data)
	{
		Debug.Log("Button was clicked");
		if (purchaseButtonClick != null)
		{
			purchaseButtonClick(data.Get<string>("data"));
		}
	}
}
