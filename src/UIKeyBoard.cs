/*
 * Builds and drives an on-screen number pad. InitKeyBorad picks the grid sizing for 4, 6 or 9
 * keys, and GanerateKey instantiates keys labelled 1..n, plus a separate tip key on the 9-key
 * board. Number keys are wired to GameController.Instance.OnKeyBoardInput and OnKeyClick, while
 * the tip key is wired only to OnKeyClick, which branches on GameMain.Instance.gameMode. Two
 * visual states share the keys list: pencil mode (isflag, toggled by btn_flag), where keys carry
 * light or dark flag markers, and tip highlighting, where values from GetDontInputValue get
 * tipsSprite and tipsColor. Index i in keys always pairs with keySprites[i], and every restore
 * loop depends on that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public  class UIKeyBoard : UIPanel
{
    public GameObject keyPrefab;
    public GameObject tipsKeyPrefab;
    public Transform keyRootContent;
    public GridLayoutGroup gridlayout;
    public Button btn_flag;
    public GameObject itemRoot;
    /// <summary>
    /// Holds the tip key from the last 9-key build; it is kept out of keys, so loops over keys
    /// never restyle it.
    /// </summary>
    private UIKey  TipsKey;
    public UIKey btn_item1;
    public UIKey btn_item2;
    public List<GameObject> keys = new List<GameObject>();
    public Color [] keyColors;
    /// <summary>
    /// Normal sprite for each key position; GanerateKey and every restore read keySprites[i], so it
    /// needs at least as many entries as the largest board has keys.
    /// </summary>
    public Sprite [] keySprites;
    /// <summary>
    /// Flag marker colours: dark for an unmarked value, light for a marked one.
    /// </summary>
    public Color keyFlagColor_dark;
    public Color keyFlagColor_light;
    /// <summary>
    /// Pencil mode switch; while it is false, number-key clicks in OnKeyClick change nothing on the
    /// pad.
    /// </summary>
    public bool isflag = false;
    /// <summary>
    /// Raised instead of the built-in highlighting when the tip key is pressed in TIAOZHAN mode.
    /// </summary>
    public Action<UIKey> onTipKeyEvent;
    public Sprite tipsSprite;
    /// <summary>
    /// Index 0 is the tinted key colour, index 1 the tinted text colour, and index 2 the key colour
    /// used while pencil mode is on.
    /// </summary>
    public Color[] tipsColor;
    /// <summary>
    /// Set through SetUIkeyNetEvent; receives tip-key clicks in Net mode.
    /// </summary>
    private IUIKeyBoardEventListner eventListener;
    protected override void OnCreate()
    {
        base.OnCreate();
        // Registered here rather than in InitKeyBorad, so rebuilding the pad never stacks extra
        // listeners on btn_flag.
        btn_flag.onClick.AddListener(OnFlagClick);
    }

    private void Update()
    {
    }

    public void InitKeyBorad(int num)
    {
        // Pencil mode is cleared on the old keys before they are destroyed, so every new board
        // starts with isflag false and the button untinted.
        CancleFlag();
        if (num == 4)
        {
            gridlayout.cellSize = new Vector2(200, 200);
            gridlayout.spacing = new Vector2(48.21f, 10);
            gridlayout.padding = new RectOffset(0, 0, 0, 186);
            GanerateKey(num);
        }
        else if (num == 6)
        {
            gridlayout.cellSize = new Vector2(150, 150);
            gridlayout.spacing = new Vector2(20, 10);
            gridlayout.padding = new RectOffset(0, 0, 0, 150);
            GanerateKey(num);

        }
        else if (num == 9)
        {
            gridlayout.cellSize = new Vector2(170, 170);
            gridlayout.spacing = new Vector2(24, 2);
            gridlayout.padding = new RectOffset(0, 0, 0, 271);
            GanerateKey(num);
        }
        // Any other num leaves the previous keys and layout in place; itemRoot is hidden in every
        // case.
        itemRoot.SetActive(false);
    }

    public void GanerateKey(int count)
    {
        // Old keys and the old tip key are destroyed first, so calling this twice never doubles
        // the pad.
        ClearKeys();
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(keyPrefab);
            go.transform.SetParent(keyRootContent);
            go.transform.localScale = Vector3.one;
            // Keeps the x and y left by the reparenting but forces local z to 0.
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
            // Both handlers are registered through SetOnClickEvent in this order; OnKeyClick
            // itself only changes pencil-mark visuals and never writes a value.
            go.GetComponent<UIKey>().SetOnClickEvent(GameController.Instance.OnKeyBoardInput);
            go.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            // Key i is labelled i+1; for example, keys[4] shows 5.
            go.GetComponent<UIKey>().SetTextValue((i + 1) + string.Empty);
            go.GetComponent<UIKey>().SetSprite(keySprites[i]);
            go.GetComponent<UIKey>().SetColor(Color.white);
            keys.Add(go);
        }

        // Only the 9-key board gets a tip key; on 4- and 6-key boards TipsKey is not reassigned
        // here.
        if (count == 9)
        {
            GameObject tipGo = GameObject.Instantiate(tipsKeyPrefab);
            tipGo.transform.SetParent(keyRootContent);
            tipGo.transform.localScale = Vector3.one;
            tipGo.transform.localPosition = new Vector3(tipGo.transform.localPosition.x, tipGo.transform.localPosition.y, 0);
            tipGo.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            // OnKeyClick treats any key whose key is "tip" as the tip key, so this key never
            // reaches the pencil-mark branch.
            tipGo.GetComponent<UIKey>().SetValue("tip");
            TipsKey = tipGo.GetComponent<UIKey>();
        }
    }

    /// <summary>
    /// Re-applies tip highlighting. It runs InitKeyDefaultColor first, which is a no-op in
    /// Classical mode. Then, only in Classical mode with highlighting on (TipsKey.isFlag), it
    /// resets every key and re-tints the excluded ones.
    /// </summary>
    public void UpdateTipsKey()
    {
        InitKeyDefaultColor();
        if (TipsKey != null)
        {
            if (GameMain.Instance.gameMode == GameMode.Classical)
            {
                List<UISelectItem> dontInputValue = GameController.Instance.GetDontInputValue();
                if (TipsKey.isFlag)
                {
                    for (int i = 0; i < keys.Count; i++)
                    {
                        keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                        keys[i].GetComponent<UIKey>().SetColor(Color.white);
                        keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                        // Find runs at once, so the lambda reads the current i; a key is tinted
                        // when some UISelectItem's text equals its key.
                        if (dontInputValue.Find((UISelectItem v1) => { return v1.text_value.text == keys[i].GetComponent<UIKey>().key; }) != null)
                        {
                            keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
                            keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
                            keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);
                        }
                    }
                }
            }
        }
    }
    #region -----------NetEvent----------------

    private void HandleNetModeKeyClick(UIKey key)
    {
        TiggerParentClickEvent(key);
    }

    #endregion

    public void OnKeyClick(UIKey key)
    {
         
        // Tip key handling; every path returns, so a tip click never falls into the pencil-mark
        // code below.
        if (key.key == "tip")
        {
            // Net mode forwards before the selection check, so the listener gets the click even
            // when no cell is selected.
            if (GameMain.Instance.gameMode == GameMode.Net)
            {
                HandleNetModeKeyClick(key);
                return;
            }
            // With no selected cell, or a Static one, the tip key does nothing in the remaining
            // modes.
            if (GameController.Instance.currentSelectItem == null || GameController.Instance.currentSelectItem.selectType == SelectType.Static)
            {
                return;
            }
            if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
            {
                if (onTipKeyEvent != null)
                    onTipKeyEvent(key);
                return;
            }

            List<UISelectItem> dontInputValue = GameController.Instance.GetDontInputValue();
            // Off to on: the tip key takes the "light_2" sprite, and each key is tinted if its
            // value is in GetDontInputValue or restored otherwise.
            if (!key.isFlag)
            {
                key.isFlag = !key.isFlag;
                key.SetSprite(AssetManager.Instance.LoadSprite("light_2"));
                key.GetComponent<Image>().SetNativeSize();
                for (int i = 0; i < keys.Count; i++)
                {
                    if (dontInputValue.Find((UISelectItem v1) => { return v1.text_value.text == keys[i].GetComponent<UIKey>().key; }) != null)
                    {
                        keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
                        keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
                        keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);
                    }
                    else
                    {
                        keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                        keys[i].GetComponent<UIKey>().SetColor(Color.white);
                        keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                    }
                }
            }
            else
            {
                // On to off: the "light" sprite comes back and all keys are restored, whatever the
                // excluded list holds.
                key.isFlag = !key.isFlag;
               
                key.SetSprite(AssetManager.Instance.LoadSprite("light"));
                key.GetComponent<Image>().SetNativeSize();
                for (int i = 0; i < keys.Count; i++)
                {
                  
                    keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                    keys[i].GetComponent<UIKey>().SetColor(Color.white);
                    keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                    
                }
            }
            return;
        }

        // Number keys: pencil marks only apply to a selected, non-Static cell while pencil mode is
        // on.
        if (GameController.Instance.currentSelectItem == null || GameController.Instance.currentSelectItem.selectType == SelectType.Static)
        {
            return;
        }
        if (!isflag)
        {
            return;
        }
        else
        {
            // Each click flips the key's own isFlag; for example, an unmarked key turns light, and
            // a second click turns it dark again.
            if (!key.isFlag)
            {
                key.isFlag = !key.isFlag;
                key.SetFlag(keyFlagColor_light);
            }
            else
            {
                key.isFlag = !key.isFlag;
                key.SetFlag(keyFlagColor_dark);
            }
        }
    }


    /// <summary>
    /// Tints every key, then restores only the one matching the answer; an empty result asks
    /// GameController.Instance.GetCorrectValue instead. For example, result "7" leaves the key
    /// whose key is "7" normal and tints all others; if nothing matches, all stay tinted.
    /// </summary>
    public void TipResult(string result = "")
    {
        string correctValue = string.Empty;
        if (result != string.Empty)
        {
            correctValue = result;
        }
        else
        {
            correctValue = GameController.Instance.GetCorrectValue();
        }
        for (int i = 0; i < keys.Count; i++)
        {

            keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
            keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
            keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);

            if (keys[i].GetComponent<UIKey>().key == correctValue)
            {
                keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                keys[i].GetComponent<UIKey>().SetColor(Color.white);
                keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
            }
        }
    }

    /// <summary>
    /// 清除键盘
    /// </summary>
    public void ClearKeys()
    {
        // The tip key is destroyed separately because it is not in keys.
        if (TipsKey != null)
        {
            GameObject.Destroy(TipsKey.gameObject);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            GameObject.Destroy(keys[i]);
        }
        keys.Clear();
    }

    /// <summary>
    /// 纸笔按钮事件
    /// </summary>
    public void OnFlagClick()
    {
        // Turning on gives every key a dark marker and the pencil look (tipsColor[2]), then loads
        // the selected cell's marks. Turning off hides the markers and restores sprites by
        // position, using the counter i kept alongside the foreach.
        isflag = !isflag;
        if (isflag)
        {
            btn_flag.targetGraphic.color = new Color(1, 88.0f / 255, 88.0f / 255, 1);
            foreach (var item in keys)
            {
                item.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
                item.GetComponent<UIKey>().SetSprite(tipsSprite);
                item.GetComponent<UIKey>().SetColor(tipsColor[2]);
                item.GetComponent<UIKey>().SetTextColor(Color.white);
            }
            if (GameController.Instance.currentSelectItem != null)
            {
                InitFlagInfo(GameController.Instance.currentSelectItem.GetFlagValue());
            }
        }
        else
        {
            btn_flag.targetGraphic.color = Color.white;
            int i = 0;
            foreach (var item in keys)
            {
                item.GetComponent<UIKey>().HideFlag();
                item.GetComponent<UIKey>().SetSprite(keySprites[i]);
                item.GetComponent<UIKey>().SetColor(Color.white);
                item.GetComponent<UIKey>().SetTextColor(Color.white);
                i++;
            }
        }
    }

    /// <summary>
    /// 取消标记
    /// </summary>
    public void CancleFlag()
    {
        // Forces pencil mode off and clears every key's isFlag and marker; sprites and colours are
        // left as they are.
        isflag = false;
        btn_flag.targetGraphic.color = Color.white;
        foreach (var item in keys)
        {
            item.GetComponent<UIKey>().isFlag = false;
            item.GetComponent<UIKey>().HideFlag();
        }
    }

    /// <summary>
    /// 重置标记
    /// </summary>
    public void ResetFlag()
    {
        // Does nothing unless pencil mode is already on.
        if (!isflag)
        {
            return;
        }
        foreach (var item in keys)
        {
            item.GetComponent<UIKey>().isFlag = false;
            item.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
        }
    }

    /// <summary>
    /// 初始化标记数据
    /// </summary>
    /// <param name="flaginfo"></param>
    public void InitFlagInfo(string[] flaginfo)
    {
        // flaginfo is read by key position: a non-empty entry i lights keys[i] and an empty one
        // leaves it dark, so {"","2",""} lights only keys[1]. flaginfo must be no longer than
        // keys.
        ResetFlag();
        foreach (var item in keys)
        {
            item.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
            item.GetComponent<UIKey>().SetSprite(tipsSprite);
            item.GetComponent<UIKey>().SetColor(tipsColor[2]);
            item.GetComponent<UIKey>().SetTextColor(Color.white);
        }
        // Any mark turns pencil mode on; with no marks the method returns with the keys already in
        // the pencil look and isflag unchanged.
        if (GameUtils.StringArrayHasValue(flaginfo))
        {
            isflag = true;
            btn_flag.targetGraphic.color = new Color(1, 88.0f / 255, 88.0f / 255, 1); 
        }
        else
        {
            return;
        }
        for (int i = 0; i < flaginfo.Length; i++)
        {
            if (flaginfo[i] != string.Empty)
            {
               
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_light);
                keys[i].GetComponent<UIKey>().isFlag = true;
            }
            else
            {
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
                keys[i].GetComponent<UIKey>().isFlag = false;
            }
        }
    }
  
    public void SetUIkeyNetEvent(IUIKeyBoardEventListner listener)
    {
        eventListener = listener;
    }

    private void TiggerParentClickEvent(UIKey key)
    {
        // Without a listener the click is dropped.
        if(eventListener!=null)
        {
            Debug.Log("Trigger");
            eventListener.OnItemParentClick(key);
        }
    }
    #region ---------------------切换玩法重置界面----------------

    public override void OnShut()
    {
        base.OnShut();
        // Resets key visuals as the panel closes.
        InitKeyDefaultColor();
    }


    /// <summary>
    /// Outside Classical mode, restores every key's normal sprite and white colour but leaves text
    /// colour untouched. It also clears TipsKey.isFlag and resets the tip sprite to "light" except
    /// in Net mode; with no tip key, it hides itemRoot instead.
    /// </summary>
    private void InitKeyDefaultColor()
    {
        if (GameMain.Instance.gameMode == GameMode.Classical)
            return;
        for (int i = 0; i < keys.Count; i++)
        {
            keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
            keys[i].GetComponent<UIKey>().SetColor(Color.white);
        }
        if (TipsKey != null)
        {
            TipsKey.isFlag = false;
            if (GameMain.Instance.gameMode != GameMode.Net)
            {
                TipsKey.SetSprite(AssetManager.Instance.LoadSprite("light"));
                TipsKey.GetComponent<Image>().SetNativeSize();
            }
        }
        else
        {
            itemRoot.SetActive(false);
        }
    }

    #endregion

    public override void Escape()
    {
    }
}
