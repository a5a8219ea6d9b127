/*
 * Opens an app's store page with Application.OpenURL, building the link from an id and a market
 * type.
 */
using UnityEngine;

public class AppMarket
{
    public enum MarketType
    {
        GooglePlay = 0,
        IOS,
        Samsung,
        FullUrl
    }

	public AppMarket()
	{
	}

    public static void Open(string appId, MarketType marketType)
    {
        // A value outside the four named cases matches no branch and opens nothing.
        switch (marketType)
        {
            case MarketType.GooglePlay:
                Application.OpenURL(string.Format("market://details?id={0}", appId));
                break;

            case MarketType.IOS:
                Application.OpenURL(string.Format("http://itunes.apple.com/app/{0}", appId));
                break;

            case MarketType.Samsung:
                Application.OpenURL(string.Format("samsungapps://ProductDetail/{0}", appId));
                break;

            case MarketType.FullUrl:
                // For FullUrl the caller passes a complete link as appId, and it is opened as is.
                Application.OpenURL(appId);
                break;
        }
    }
}
