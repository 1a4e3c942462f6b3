/*
 * Runs a grid puzzle board whose side length `mode` sets the number of rows, columns and groups
 * scanned, and whose cells are addressed by (x, y) or by the linear index x*mode+y. Cells enter
 * `allItem` through RegistItem, and a click makes one cell current and highlights the cells
 * related to it. Keyboard input then writes either a value or memo marks into the current cell and
 * records an OperationStep on the undo stack. Undo moves steps onto the redo stack and redo
 * replays them, while buttons 0 and 1 are enabled and disabled to follow what those stacks hold.
 * After most changes CheckAndFlagErrorBlock marks duplicate values in rows, columns and groups,
 * and it raises the completion callback when there are none and no dynamic cell is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Grid side length, used as the row, column and group count in the duplicate scan and as the
    /// row stride of the linear index; with mode 4, cell (2, 3) maps to 2*4+3 = 11.
    /// </summary>
    public int mode = 4;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static GameController Instance;
    public List<UISelectItem> allItem;
    /// <summary>
    /// Undo history with the newest step on top; RevocationOperation pops from it.
    /// </summary>
    public Stack<OperationStep> OperateionStepStack = new Stack<OperationStep>();
    /// <summary>
    /// Redo history, filled by undo and emptied whenever a new step is registered outside of redo.
    /// </summary>
    public Stack<OperationStep> OperateionStepRegain = new Stack<OperationStep>();
    public UISelectItem currentSelectItem;
    public GameMain gm;
    public Button[] operationButtons;
    public Color textDefaultColor;
    public Color textBlueColor;
    public Color textWhiteColor;
    public Color disableColor;
    public Color defaultColor;
    public Color emptyColor;
    public Color selectEmptyColor;
    public Color selectColor;
    public Color errorColor;
    public Color lineColor;
    public Color flagColor;
    /// <summary>
    /// Checked only in OnSelectItemClick, so it blocks cell clicks but not keyboard input.
    /// </summary>
    public bool isLockInput;
    public OnGameComplete onGameComplete;
    /// <summary>
    /// Receives the current cell's linear index and the key text on value input.
    /// </summary>
    public Action<int, string> OnValueInput;
    /// <summary>
    /// Receives a RoomOperation code as a byte, the cell's linear index and the value involved.
    /// </summary>
    public Action<byte, int, string> OnOperateion;
    /// <summary>
    /// Recomputed on each error scan as the number of dynamic cells currently marked as errors.
    /// </summary>
    public int errorNums;
    private void Awake()
    {
        Instance = this;
        gm.ShowKeyBoard();
    }

    /// <summary>
    /// Makes the clicked cell current and resets the whole board's colours. A filled cell
    /// highlights every cell showing the same text. An empty cell highlights its group, row and
    /// column, then itself.
    /// </summary>
    void OnSelectItemClick(UISelectItem selectItem)
    {
        if (isLockInput)
            return;
        currentSelectItem = selectItem;
        CancelSelectColor();
        if (selectItem.text_value.text!=string.Empty)
        {
            SetItemColor(GetSameValueBlock(selectItem),selectEmptyColor,textWhiteColor,textWhiteColor);
            if (selectItem.selectType == SelectType.Static || selectItem.selectType == SelectType.Dynamic)
            {
                gm.ShowKeyBoard();
            }
        }
        else
        {
            SetItemColor(GetASameGridBlocks(selectItem.group), lineColor, textDefaultColor, textBlueColor);
            SetItemColor(GetLineBlock(selectItem), lineColor, textDefaultColor, textBlueColor);
            selectItem.SetColor(selectEmptyColor);
            selectItem.SetTextColor(textWhiteColor);
            gm.ShowKeyBoard();
        }

        selectItem.SetFlagColors(textWhiteColor);
        // Runs after the highlighting so that error colours are painted over it.
        CheckAndFlagErrorBlock();
        gm.uikeyboard.UpdateTipsKey();
        // In memo mode the keyboard is loaded with this cell's marks so it shows them as toggled.
        if(gm.uikeyboard.isflag)
            gm.uikeyboard.InitFlagInfo(selectItem.GetFlagValue());
	}

    void CheckError()
    { 
    
    }

    /// <summary>
    /// For each element, FindLastIndex looks for the last element with the same nonzero `value` and
    /// adds both when that is a different element. For example, [3,5,3] gives [a,c]. With three 3s,
    /// element 2 is added twice, so the result can repeat cells. Zero values are never reported.
    /// </summary>
    public static List<UISelectItem> ContainSameData(List<UISelectItem> list)
    {
        List<UISelectItem> temp = new List<UISelectItem>();
        for (int i = 0; i < list.Count; i++)
        {
            int result = list.FindLastIndex(v1 => v1.value == list[i].value && v1.value != 0);
            if (result != -1 && result != i)
            {
                temp.Add(list[i]);
                temp.Add(list[result]);
            }
        }
        return temp;
    }
    void CheckFinish()
    { 
    }
    /// <summary>
    /// Static cells show their numeric value on the default colour and all other cells start blank
    /// on the empty colour. Each call appends to `allItem`, so registering the same board again
    /// without Clear adds its cells twice.
    /// </summary>
    public void RegistItem(UISelectItem item)
    {
        item.SetClickEvent(OnSelectItemClick);
        if(item.selectType==SelectType.Static)
        {
            item.SetColor(defaultColor);
            item.SetTextValue(item.value + string.Empty);
		}
        else
        {
            item.SetColor(emptyColor);
            item.SetTextValue(string.Empty);
		}
        allItem.Add(item);
    }
    public List<UISelectItem> GetASameGridBlocks(int grid)
    {
        return allItem.FindAll(v1 => v1.group == grid);
	}

    /// <summary>
    /// 获取当前方格里的一样数据的格子
    /// </summary>
    public List<UISelectItem> GetSameValueBlock(UISelectItem item)
    {
        // The text and Mask tests check the argument, not each element, so an empty or Mask
        // argument yields an empty list; otherwise every cell with equal text is returned,
        // including the argument itself.
        return allItem.FindAll(v1 => v1.text_value.text == item.text_value.text && item.text_value.text!=string.Empty &&  item.selectType != SelectType.Mask);
	}

    public List<UISelectItem> GetLineBlock(UISelectItem item)
    {
        // Row and column together in one pass, so the item and every other cell appear only once.
        return allItem.FindAll(v1 => v1.index.x == item.index.x || v1.index.y == item.index.y);
	}
    /// <summary>
    /// 获取指定格子一样行格子
    /// </summary>
    public List<UISelectItem> GetLineBlockRow(UISelectItem item)
    {
        return allItem.FindAll(v1 => v1.index.x == item.index.x);
    }
    /// <summary>
    /// 获取指定格子一样列格子
    /// </summary>
    public List<UISelectItem> GetLineBlockCloumn(UISelectItem item)
    {
        return allItem.FindAll(v1 => v1.index.y == item.index.y);
    }


    /// <summary>
    /// Only Static and Dynamic cells are changed. Cells flagged `isError` keep their background, so
    /// a highlight does not hide an error, and Dynamic cells also get their mark colour reset.
    /// </summary>
    public void SetItemColor(List<UISelectItem> items,Color itemcolor,Color textColor_static,Color textColor_dynamic)
    {
        foreach (var item in items)
        {
            if (item.selectType == SelectType.Static)
            {
                item.SetTextColor(textColor_static);
                if(!item.isError)
                    item.SetColor(itemcolor);
            }else if(item.selectType == SelectType.Dynamic)
            {
                item.SetTextColor(textColor_dynamic);
                if (!item.isError)
                    item.SetColor(itemcolor);
                item.SetFlagColors(flagColor);
            }

        }
	}
    /// <summary>
    /// Restores the base palette: Static and Disable cells get the default colours, Mask cells are
    /// skipped, and all others get the empty colour. Text turns blue only when a cell holds text.
    /// This also overwrites error backgrounds, which is why callers run the error scan afterwards.
    /// </summary>
    public void CancelSelectColor()
    {
        foreach (UISelectItem item in allItem)
        {
            if (item.selectType == SelectType.Static)
            {
                item.SetColor(defaultColor);
                item.SetTextColor(textDefaultColor);
            }
            else if (item.selectType == SelectType.Disable)
            {
                item.SetColor(defaultColor);
                item.SetTextColor(textDefaultColor);
            }
			else
            {
                if (item.selectType == SelectType.Mask)
                    continue;
                item.SetColor(emptyColor);
                if(item.text_value.text!=string.Empty)
                    item.SetTextColor(textBlueColor);
                item.SetFlagColors(flagColor);
			}
        }
    }
    /// <summary>
    /// Resets each cell's look and marks and nulls its click handler, then empties the board list
    /// and both histories and disables undo and redo, leaving the controller ready for a fresh
    /// RegistItem pass.
    /// </summary>
    public void Clear()
    {
        foreach (var item in allItem)
        {
            item.SetColor(defaultColor);
            item.SetTextColor(textDefaultColor);
            item.CancleFlag();
            item.onSelect = null;
        }
        allItem.Clear();
        OperateionStepStack.Clear();
        OperateionStepRegain.Clear();
        ButtonIteractable(operationButtons[0],false);
        ButtonIteractable(operationButtons[1],false);
        currentSelectItem=null;
    }

    /// <summary>
    /// Requires `currentSelectItem` to be set; paints it in the selection colours.
    /// </summary>
    public void LightSelectItem()
    {
        currentSelectItem.SetTextColor(textWhiteColor);
        currentSelectItem.SetColor(selectEmptyColor);
        currentSelectItem.SetFlagColors(textWhiteColor); 
	}

    /// <summary>
    /// Gathers the filled cells in the current cell's row, column and group, keeping only the first
    /// cell for each distinct text, so the list holds one cell per value already used around it.
    /// With no current cell it is empty.
    /// </summary>
    public List<UISelectItem>  GetDontInputValue() {
        List<UISelectItem> list = new List<UISelectItem>();
        if (currentSelectItem != null)
        {
            var rowItems = allItem.FindAll(v1 => v1.index.x == currentSelectItem.index.x && v1.text_value.text != string.Empty);
            var columnItems = allItem.FindAll(v1 => v1.index.y == currentSelectItem.index.y && v1.text_value.text != string.Empty);
            var groupItems = allItem.FindAll(v1 => v1.group == currentSelectItem.group && v1.text_value.text != string.Empty);

            foreach (var item in rowItems)
            {
                if (list.Find(v1 => v1.text_value.text == item.text_value.text) == null)
                {
                    list.Add(item);
                }
            }
            foreach (var item in columnItems)
            {
                if (list.Find(v1 => v1.text_value.text == item.text_value.text) == null)
                {
                    list.Add(item);
                }
            }
            foreach (var item in groupItems)
            {
                if (list.Find(v1 => v1.text_value.text == item.text_value.text) == null)
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Looks up the expected answer for the current cell by linear index, e.g. mode 4 and cell (1,
    /// 2) give index 6; returns an empty string when nothing is selected.
    /// </summary>
    public string GetCorrectValue() {
        string ans = string.Empty;
        if (currentSelectItem != null)
        {
            ans = GameMain.Instance.GetCurrentResult(currentSelectItem.index.x * mode + currentSelectItem.index.y);
        }
        return ans;
    }
    public string GetResultValue(Position2 position)
    {
        return GameMain.Instance.GetCurrentResult(position.x * mode + position.y);
    }

    /// <summary>
    /// First dynamic cell without text in registration order, or null if every dynamic cell is
    /// filled.
    /// </summary>
    public UISelectItem GetEmptySelectItem() {
        return allItem.Find(v1 => v1.text_value.text == string.Empty && v1.selectType == SelectType.Dynamic);
    }
    /// <summary>
    /// Ignores the "tip" key, input with no current cell, and input on static cells. In memo mode
    /// the key text goes through int.Parse, so it must be numeric there.
    /// </summary>
    public void OnKeyBoardInput(UIKey key)
    {
        if (key.key == "tip" || currentSelectItem == null || currentSelectItem.selectType == SelectType.Static)
            return;
        GameMain.Instance.currentGameStatus = GamingStatus.Gaming;
        CancelSelectColor();
        LightSelectItem();
        if (gm.uikeyboard.isflag)
        {
            int key_value = int.Parse(key.key);
            // A key not yet marked sets that mark and a marked key clears it; either way a type 3
            // step records the cell's full set of marks.
            if (!key.isFlag)
            {
                currentSelectItem.SetFlagValue(key_value, key.key);
                OperationStep step = new OperationStep();
                step.SetSetp(currentSelectItem.index, key_value + string.Empty, 3);
                // ToList stores a separate list, so later mark edits do not change the recorded
                // step.
                step._params = currentSelectItem.GetFlagValue().ToList();
                RegistOperationStep(step);
            }
            else
            {
                currentSelectItem.SetFlagValue(key_value, string.Empty);

                OperationStep step = new OperationStep();
                step.SetSetp(currentSelectItem.index, key_value + string.Empty, 3);
                step._params = currentSelectItem.GetFlagValue().ToList();
                RegistOperationStep(step);
            }
            currentSelectItem.SetFlagColors(textWhiteColor);
            CheckAndFlagErrorBlock();
            return;
        }
			AudioManager.Instance.PlayAudioClip("c");
            // In Net mode the cell is not written locally; the value only goes out through
            // OnValueInput.
            if(GameMain.Instance.gameMode != GameMode.Net)
            ValueInput(key.key);

            if (OnValueInput != null)
            {
                OnValueInput(currentSelectItem.index.x*mode+currentSelectItem.index.y,key.key);
            }
	}

    /// <summary>
    /// Any registered step enables undo. A step that is not part of redo starts a new history
    /// branch, so the redo stack is dropped and its button disabled.
    /// </summary>
    public void RegistOperationStep(OperationStep os,bool isRegain = false)
    {
        ButtonIteractable(operationButtons[0], true);
        OperateionStepStack.Push(os);
        if (!isRegain)
        {
            OperateionStepRegain.Clear();
            ButtonIteractable(operationButtons[1], false);
        }
    }
    /// <summary>
    /// Returns true either when the target is missing or not dynamic (a dialog is shown) or when
    /// the following scan finds duplicates.
    /// </summary>
    public bool ValueInput(UISelectItem item, string value)
    {
        bool hasError = false;
        if (item != null && item.selectType == SelectType.Dynamic)
        {
            item.SetTextValue(value);
        }
        else
        {
            UIDialog.Instance.ShowDialog("Tips", "error");
            hasError = true;
        }

        if (!hasError)
            hasError = CheckAndFlagErrorBlock();

        return hasError;
    }
    /// <summary>
    /// Clears marks, records the step and shows the value with its same-value highlight. The step
    /// is pushed directly rather than through RegistOperationStep but follows the same undo and
    /// redo button rules. Type 0 is used when the cell's `value` field is 0 and type 1 otherwise.
    /// </summary>
    public void ValueInput(string value, bool isRegainOperation = false)
    {
        currentSelectItem.CancleFlag();
        gm.uikeyboard.CancleFlag();
        CancelSelectColor();
        if (currentSelectItem.value == 0)
        { 
            OperateionStepStack.Push(new OperationStep(currentSelectItem.index, value, 0));
        }
        else
        {
            OperateionStepStack.Push(new OperationStep(currentSelectItem.index, value, 1));
        }
        currentSelectItem.SetTextValue(value);
        currentSelectItem.SetTextColor(textWhiteColor);
        currentSelectItem.SetColor(selectEmptyColor);
        SetItemColor(GetSameValueBlock(currentSelectItem), selectEmptyColor, textWhiteColor, textWhiteColor);
        ButtonIteractable(operationButtons[0], true);

        if (!isRegainOperation)
        {
            OperateionStepRegain.Clear();
            ButtonIteractable(operationButtons[1], false);
        }

        CheckAndFlagErrorBlock();
    }

    /// <summary>
    /// Applies a value addressed by position and ignores null or empty values. The found cell
    /// becomes current even when it is null or not dynamic. With `isValueInput` the full input path
    /// runs and records undo; otherwise only the text changes.
    /// </summary>
    public void ValueInput(Position2 index, string value,bool isValueInput)
    {
        if (string.IsNullOrEmpty(value))
            return;
        var item = allItem.Find(v1=>v1.index.EqulePos(index));
        currentSelectItem = item;
        if (item != null && item.selectType == SelectType.Dynamic)
        {
            currentSelectItem = item;
            if(isValueInput)
                ValueInput(value);
            else
                item.SetTextValue(value);
        }

        CheckAndFlagErrorBlock();
	}




    /// <summary>
    /// Disabled buttons tint their child Text half transparent (alpha 128/255); the button must
    /// have a Text child.
    /// </summary>
    public void ButtonIteractable(Button btn,bool interactable)
    {
        btn.interactable = interactable;
        if (interactable)
        {
            btn.GetComponentInChildren<Text>().color = Color.white;
        }
        else
        {
            btn.GetComponentInChildren<Text>().color = new Color(29f/255,152f/255,197f/255,128f/255);
        }
	}

    /// <summary>
    /// Fixes the button order: 0 undo, 1 redo, 2 clear cell, 3 memo.
    /// </summary>
    void Start()
    {
        operationButtons[0].onClick.AddListener(RevocationOperation);
        operationButtons[1].onClick.AddListener(RegainOperation);
        operationButtons[2].onClick.AddListener(ClearSelect);
        operationButtons[3].onClick.AddListener(FlagBlock);
    }

    void Update()
    {
       
    }
    public int GetInputCount()
    {
        int count = 0;
        foreach (var item in allItem)
        {
            if (item.selectType == SelectType.Dynamic && item.text_value.text!=string.Empty)
                count++;
        }
        return count;
    }
    /// <summary>
    /// Counts every dynamic cell, filled or not; compare GetInputCount for the filled ones.
    /// </summary>
    public int GetBlankCount()
    {
        return allItem.FindAll(v1 => v1.selectType == SelectType.Dynamic).Count;
    }
    /// <summary>
    /// Clears every `isError`, then runs ContainSameData over the filled, non-Mask cells of each
    /// row, column and group with ids 0 to mode-1, painting hits in the error colour. Cells that
    /// stop being duplicates lose their flag here but are not repainted.
    /// </summary>
    public bool CheckAndFlagErrorBlock()
    {
        bool ret = false;
        errorNums = 0;

        for (int i = 0; i < allItem.Count; i++)
        {
            allItem[i].isError = false;
        }

        for (int i = 0; i < mode; i++)
        {
            var sameInRow = ContainSameData(allItem.FindAll(v1 => v1.index.x == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < sameInRow.Count; j++)
            {
                sameInRow[j].SetColor(errorColor);
                sameInRow[j].isError = true;
                Debug.Log("错误行 " + sameInRow[j].index + "-" + sameInRow[j].text_value.text);
                ret = true;
            }
        }

        for (int i = 0; i < mode; i++)
        {
            var sameInColumn = ContainSameData(allItem.FindAll(v1 => v1.index.y == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < sameInColumn.Count; j++)
            {
                sameInColumn[j].SetColor(errorColor);
                sameInColumn[j].isError = true;
                ret = true;
            }
        }
        for (int i = 0; i < mode; i++)
        {
            var sameInGroup = ContainSameData(allItem.FindAll(v1 => v1.group == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < sameInGroup.Count; j++)
            {
                sameInGroup[j].SetColor(errorColor);
                sameInGroup[j].isError=true;
                ret = true;
            }
        }
        for (int i = 0; i < allItem.Count; i++)
        {
            if (allItem[i].selectType == SelectType.Dynamic && allItem[i].isError)
                errorNums++;
        }


        // Completion fires on every scan that finds no duplicates on a full board, not just the
        // first; with an empty board CheckFull is true, so it fires too.
        if (!ret && CheckFull())
        {
            OnComplete();
        }
        return ret;
    }
    /// <summary>
    /// Does nothing with no current cell, a static cell, or a cell with neither text nor marks. The
    /// step is built after the text is cleared, so it records type 1 with an empty value.
    /// </summary>
    public void ClearSelect()
    {
        if (currentSelectItem == null || (currentSelectItem.text_value.text == string.Empty && !currentSelectItem.CheckFlagHasValue()) || currentSelectItem.selectType == SelectType.Static)
            return;
        currentSelectItem.text_value.text = string.Empty;
        currentSelectItem.CancleFlag();
        gm.uikeyboard.ResetFlag();
        OnSelectItemClick(currentSelectItem);
        RegistOperationStep(new OperationStep(currentSelectItem.index, currentSelectItem.text_value.text, 1));
        CheckAndFlagErrorBlock();
        if (OnOperateion != null)
        {
            OnOperateion((byte)RoomOperation.Remove,currentSelectItem.index.x * mode + currentSelectItem.index.y,string.Empty);
        }
    }
    public void FlagBlock()
    {
        
    }
    /// <summary>
    /// Pop throws on an empty stack; button 0 is disabled as soon as the stack empties, which keeps
    /// this from being reached through the button. The popped step moves to redo.
    /// </summary>
    public void RevocationOperation()
    {
        OperationStep os = OperateionStepStack.Pop();
        if (OperateionStepStack.Count <= 0)
        {
            ButtonIteractable(operationButtons[0], false);
        }
        OperateionStepRegain.Push(os);
        ButtonIteractable(operationButtons[1], true);
        CancelSelectColor();
        UISelectItem item = GetUISelectItem(os.index);
        // A Stack enumerates from the top, so this finds the most recent remaining step for the
        // same cell, the state the cell should return to.
        OperationStep last = OperateionStepStack.FirstOrDefault(v1 => v1.index.EqulePos(os.index));
        // Undoing a value clears it, then restores the cell's previous value or mark set from
        // `last`.
        if (os.type == 0)
        {
            item.SetTextValue(string.Empty);
            if (OnOperateion != null)
            {
                OnOperateion((byte)RoomOperation.Revocation,item.index.x * mode + item.index.y, string.Empty);
            }
            if (last != null && last.type != 3)
            {
                UISelectItem lastItem = GetUISelectItem(last.index);
                lastItem.SetTextValue(last.value);
            }

            if (last != null && last.type == 3)
            {
                UISelectItem lastItem = GetUISelectItem(last.index);
                for (int i = 0; i < last._params.Count; i++)
                {
                    Debug.Log("---" + last._params[i]);
                    lastItem.SetFlagValue(i + 1, last._params[i]);
                }

                gm.uikeyboard.InitFlagInfo(last._params.ToArray());
            }
        }
        else if (os.type == 1)
        {
            // With no earlier step for the cell, an empty type 1 step stands in, so the cell ends
            // blank; a step with marks restores them, otherwise its value.
            os = last ?? new OperationStep(os.index, string.Empty, 1);
            if (os._params.Count > 0)
            {
                for (int i = 0; i < os._params.Count; i++)
                {
                    item.SetFlagValue(i + 1, os._params[i]);
                }
            }
            else
            {
                item.CancleFlag();
                item.SetTextValue(os.value);
                if (OnOperateion != null)
                {
                    OnOperateion((byte)RoomOperation.Remove,item.index.x * mode + item.index.y, os.value);
                }
            }
        }
        else if (os.type == 3)
        {
            // For memo steps `value` holds the mark number as text, so that single mark is cleared
            // before any earlier state is restored.
            item.SetFlagValue(int.Parse(os.value), string.Empty);
            gm.uikeyboard.InitFlagInfo(item.GetFlagValue());

            if (last != null && last.type != 3)
            {
                UISelectItem lastItem = GetUISelectItem(last.index);
                lastItem.SetTextValue(last.value);
            }

            if (last != null && last.type == 3)
            {
                UISelectItem lastItem = GetUISelectItem(last.index);
                for (int i = 0; i < last._params.Count; i++)
                {
                    Debug.Log("---"+last._params[i]);
                    lastItem.SetFlagValue(i+1, last._params[i]);
                }

                gm.uikeyboard.InitFlagInfo(last._params.ToArray());
            }
        }
        // Leaves the undone cell selected and highlighted and rescans errors, since
        // CancelSelectColor wiped the error colours.
        item.SetTextColor(textWhiteColor);
        item.SetFlagColors(textWhiteColor);
        item.SetColor(selectEmptyColor);
        SetItemColor(GetSameValueBlock(item), selectEmptyColor, textWhiteColor, textWhiteColor);
        CheckAndFlagErrorBlock();
        currentSelectItem = item;
    }

    /// <summary>
    /// Pop throws when redo is empty; button 1 is disabled once it empties.
    /// </summary>
    public void RegainOperation()
    {
        OperationStep os = OperateionStepRegain.Pop();
        RegainOperation(os);
    }
    /// <summary>
    /// Memo steps are pushed back with `isRegain` so the rest of the redo stack survives, and their
    /// mark snapshot is reapplied. Other steps go through ValueInput in redo mode, which pushes a
    /// new step whose type is recomputed from the cell's `value` field, and then report
    /// RoomOperation.Remove.
    /// </summary>
    public void RegainOperation(OperationStep os)
    {
        currentSelectItem = GetUISelectItem(os.index);

        if (os.type == 3)
        {
            RegistOperationStep(os, true);
            for (int i = 0; i < os._params.Count; i++)
            {
                currentSelectItem.SetFlagValue(i + 1, os._params[i]);
            }
            gm.uikeyboard.InitFlagInfo(currentSelectItem.GetFlagValue());
            LightSelectItem();
            SetItemColor(GetSameValueBlock(currentSelectItem), selectEmptyColor, textWhiteColor, textWhiteColor);
        }
        else
        {
            ValueInput(os.value + string.Empty, true);
            if (OnOperateion != null)
            {
                OnOperateion((byte)RoomOperation.Remove,os.index.x * mode + os.index.y, os.value);
            }
        }

        if (OperateionStepRegain.Count <= 0)
        {
            ButtonIteractable(operationButtons[1], false);
        }
    }

    /// <summary>
    /// True when no dynamic cell is empty, including when there are no dynamic cells at all.
    /// </summary>
    public bool CheckFull()
    {
        bool ret = true;
        foreach(var item in allItem)
        {
            if (item.selectType == SelectType.Dynamic && item.text_value.text == string.Empty)
            {
                ret = false;
                break;
            }
        }
        return ret;
	}
    public void OnComplete()
    {
        Debug.Log("完成！");
        if (onGameComplete != null)
        { 
            onGameComplete();
        }
    }

    /// <summary>
    /// First cell at the given position, or null.
    /// </summary>
    public UISelectItem GetUISelectItem(Position2 index) {
        return allItem.Find(v1 => v1.index.EqulePos(index));
    }

    public delegate void OnGameComplete();
    /// <summary>
    /// Stack.ToArray lists the newest step first, so reversing yields oldest-first replay order:
    /// pushes A, B, C give [C,B,A], which becomes [A,B,C].
    /// </summary>
    public List<OperationStep> GetCurrentProgress() {
        List<OperationStep> list = new List<OperationStep>();
        OperationStep[] array = OperateionStepStack.ToArray();
        for (int i = array.Length - 1; i >= 0 ; i--)
        {
            list.Add(array[i]);
        }
        return list;
    }
}


/// <summary>
/// One undoable action on a cell, with `type` choosing how undo and redo treat `value` and
/// `_params`.
/// </summary>
public class OperationStep
{
    public Position2 index;
    public string value;
    /// <summary>
    /// 0：输入题目数据 1：输入暂时数据 3：MemO数字
    /// </summary>
    public int type;
    /// <summary>
    /// Snapshot of a cell's memo marks for type 3 steps, in which mark i+1 is entry i; it stays
    /// empty for steps made through the three-argument constructor.
    /// </summary>
    public List<string> _params = new List<string>();
    public OperationStep()
    { 
    
    }
    public OperationStep(Position2 index,string value,int type)
    {
        this.index = index;
        this.value = value;
        this.type = type;
	}
    /// <summary>
    /// Fills a step made with the parameterless constructor the same way the three-argument
    /// constructor does.
    /// </summary>
    public void SetSetp(Position2 index, string value, int type)
    {
        this.index = index;
        this.value = value;
        this.type = type;
    }

}
/// <summary>
/// Mutable reference type for grid coordinates; x is the row and y the column in GameController.
/// Since == compares references, positions are matched through EqulePos.
/// </summary>
[Serializable]
public class Position2
{
    public int x;
    public int y;
    public Position2() { }
    public Position2(int x,int y)
    {
        this.x = x;
        this.y = y;
	}

    /// <summary>
    /// True only when both coordinates match.
    /// </summary>
    public bool EqulePos(Position2 p2)
    {
        bool ret = false;
        if (x == p2.x && y == p2.y)
        {
            ret = true;
        }
        return ret;
	}
}
