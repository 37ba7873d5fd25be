/*
 * Opens the trading screen on StartMarket, after sending an OPEN_MARKET analytics event and
 * playing this object's clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketNpc : MonoBehaviour {

    AudioSource audioSrc;

    void Start() {
        // StartMarket reads this, so it must not be called before Start has run.
        audioSrc = GetComponent<AudioSource>();
    }

    public void StartMarket () {

        //Аналитика используем дефолтные данные.

        //Аналитика
        Dictionary<string, object> p = new Dictionary<string, object>();
        GameManager.Instance.AddDefaultAnalytics(p);
        GameManager.Instance.SendCustomAnalyticsEvent("OPEN_MARKET", p);

        GameManager.Instance.PlaySound(LevelController.Instance.audioSrc,audioSrc.clip,false);
        LevelController.Instance.tradeCanvas.SetActive(true);
	}
}
