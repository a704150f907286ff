// Stand-in for the ad SDK: it never shows an ad, and its rest reminder fires only when ShowRest is called.
using System;

public enum TableScreenEnum { GAME }

public class ADControl
{
	static ADControl instance = new ADControl();
	public bool IsCanShowRest;
	public bool IsShow;
	public event Action PanelRestShowCallBack;

	public static ADControl getInstance() => instance;

	public void ShowTableScreenEnum(string type) => Console.WriteLine("ad requested: " + type + ", none shown");

	/// <summary>The SDK's rest reminder, while one may be shown. Listeners whose object is gone are skipped.</summary>
	public void ShowRest()
	{
		if (!IsCanShowRest || PanelRestShowCallBack == null)
			return;
		foreach (Action listener in PanelRestShowCallBack.GetInvocationList())
			if (!(listener.Target is UnityEngine.Object o) || o != null)
				listener();
	}
}
