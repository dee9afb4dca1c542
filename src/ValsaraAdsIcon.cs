/*
 * A button component that shows an ad icon sprite and, once setting has supplied a URL, raises
 * Onclick with the app id and opens that URL when clicked.
 */
using HcAds;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ValsaraAdsIcon : MonoBehaviour {

    [SerializeField]
    private Button Btn;

    private int appID;
    private string URL = string.Empty;
    /// <summary>
    /// Starts with an empty handler, so raising it works without subscribers.
    /// </summary>
    public event Action<int> Onclick = (int a) => { };

    public void setting(Sprite sprite, int appID, string URL)
    {
        Btn.image.sprite = sprite;
        this.appID = appID;
        this.URL = URL;
    }

    // Use this for initialization
    void Start () {
        Btn.onClick.AddListener(ClickBtn);
    }
	
    void ClickBtn()
    {
        // Before setting provides a URL, clicks neither raise Onclick nor open anything.
        if (URL == string.Empty)
            return;

        if (Onclick != null)
            Onclick(appID);
        Application.OpenURL(URL);
    }
}
