/*
 * A Unity panel that shows a purchase message and an optional price, and on Buy hides itself,
 * opens the app's market page through AppMarket.Open, then raises OnPayPress. It starts hidden in
 * Awake, and Show, IsShow and Close all work on the GameObject's own active flag.
 */
using System;
using UnityEngine;
using Assets.ZenraNo;

public class PayPanel : MonoBehaviour
{
    public AppMarket.MarketType marketType;             //应用市场
    public string appID;                                //应用id
    public event Action OnPayPress;                     //购买按钮
    public GameObject costRoot;                         //价格
    public TextMeshSet messageTextMeshSet;              //信息文本
    public TextMeshSet costTextMeshSet;                 //价格文本
    public Transform button;                            //按钮

    void Awake()
    {
        // Starts hidden, yet the rest of Awake still runs, so ScaleSize is applied.
        Close();
        ScaleSize();
    }

    void ScaleSize()
    {
        var dpi         = Screen.dpi;                   //像素密度
        // Half scale is the default, and it stays so when Screen.dpi reports 0 (unknown).
        float scale     = .5f;
        if (dpi > 0)
        {
            var sizeInch    = new Vector2(Screen.width, Screen.height) / dpi;    //尺寸
            // Only width counts: 1080 px at 432 dpi is 2.5 inches, under 5, so the scale becomes
            // 1.
            bool smallSize  = sizeInch.x < 5f;                                   //手机尺寸
            if (smallSize)
                scale       = 1f;
        }

        button.transform.localScale = Vector3.one * scale;                       //缩放按钮
    }

    /// <summary>
    /// 设置价格
    /// </summary>
    public void SetCost(string value)
    {
        costTextMeshSet.text = value;
    }

    /// <summary>
    /// 设置价格可见性
    /// </summary>
    public void SetCostVisible(bool visible)
    {
        costRoot.SetActive(visible);
    }

    /// <summary>
    /// 设置消息内容
    /// </summary>
    public void SetMessage(string message)
    {
        messageTextMeshSet.text = message;
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool IsShow()
    {
        // activeSelf reflects only this object's flag, not whether its parents are active.
        return gameObject.activeSelf;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        Close();

        AppMarket.Open(appID, marketType);

        // Subscribers run after the panel is hidden and the market has been opened.
        if (OnPayPress != null)
            OnPayPress();
    }
}
