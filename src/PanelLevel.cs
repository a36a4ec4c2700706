/*
 * Draws a level progress line: one chest marker for each tower that has a chest, placed along an
 * 850-unit line, plus a player marker whose x position moves together with the line's fill amount.
 * SetData or LevelUp rebuilds the chest markers and fills two parallel lists in ArrayTowers order:
 * the chest components and their tower indices. UpdateChests and CheckTower rely on that order and
 * pairing. The content group is shown and hidden with iTween value tweens. SetToGameState fades it
 * in, and SetToFinishState fades it out, then back in while sliding it up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLevel : MonoBehaviour {
    public GameObject prefabChest;
    public GameObject GO_Content;
    public GameObject GO_ContainerChests;
    public DataLevel dataLevel;
    public ItemLevel ItemLevelFrom;
    public ItemLevel ItemLevelTo;
    public GameObject ItemLine;
    public Image LineProgress;
    public Image LineBack;
    public RectTransform PlayerPoint;
    public GameObject PlayerCurrent;
    public GameObject PlayerKilled;
    /// <summary>
    /// Parallel with _arrayChestsTowers: entry i here is the marker for the tower index at entry i
    /// there. Both are filled in ArrayTowers order, skipping towers without a chest.
    /// </summary>
    private List<ItemChestOnLine> _arrayChests;
    private List<int> _arrayChestsTowers;
    private float _sidesOffsetX = 5f;
    /// <summary>
    /// Chest and player positions are fractions of this length; with 10 towers each tower step is
    /// 850 / 10 = 85 units.
    /// </summary>
    private float _lineWidth = 850f;

    /// <summary>
    /// The content starts fully transparent at its resting position, so nothing shows until
    /// SetToGameState or SetToFinishState fades it in.
    /// </summary>
    private void Awake() {
        CanvasGroup canvasGroup = GO_Content.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        GO_Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Activates the panel, labels the ends with level and level + 1, rebuilds every chest marker
    /// and places the player at the start without animation. Expects at least one tower, because
    /// both the spacing and the player fraction divide by the tower count.
    /// </summary>
    public void SetData(DataLevel dataLevel) {
        this.dataLevel = dataLevel;
        gameObject.SetActive(true);
        ItemLevelFrom.SetLevel(dataLevel.Level);
        ItemLevelTo.SetLevel(dataLevel.Level + 1);
        // Destroys the previous markers before the new lists are created, so a rebuild does not
        // leave old chests in the container.
        RemoveChests();
        _arrayChests = new List<ItemChestOnLine>();
        _arrayChestsTowers = new List<int>();
        DataTower dataTower;
        // Spacing for each tower index; tower index 3 in a 10-tower level sits at 3 * 85 = 255.
        float towerSpacing = _lineWidth / dataLevel.ArrayTowers.Count;
        for (int i = 0; i < this.dataLevel.ArrayTowers.Count; i++) {
            dataTower = dataLevel.ArrayTowers[i];
            if (dataTower.HasChest) {
                Chests chestID = dataTower.ChestID;
                GameObject chestObject = Instantiate(prefabChest, GO_ContainerChests.transform);
                chestObject.transform.localPosition = new Vector3(towerSpacing * (float)dataTower.TowerIndex, 0f, 0f);
                ItemChestOnLine chestMarker = chestObject.GetComponent<ItemChestOnLine>();
                chestMarker.SetChest(chestID);
                // Taken chests are dimmed to alpha 0.65, and untaken ones are fully opaque.
                if (dataTower.ChestTaken) {
                    chestMarker.canvasGroup.alpha = 0.65f;
                } else {
                    chestMarker.canvasGroup.alpha = 1f;
                }
                _arrayChests.Add(chestMarker);
                _arrayChestsTowers.Add(dataTower.TowerIndex);
            } else {
                
            }
        }
        UpdatePlayerPlace(0);
        UpdateChests();
    }

    /// <summary>
    /// Rebuilds the chests the same way as SetData, but does not activate the panel or relabel the
    /// level items. It shows the live player marker, slides it back to the start, plays animation 1
    /// on both level items and tints the progress line orange for 0.7 s.
    /// </summary>
    public void LevelUp(DataLevel dataLevel) {
        this.dataLevel = dataLevel;
        RemoveChests();
        _arrayChests = new List<ItemChestOnLine>();
        _arrayChestsTowers = new List<int>();
        DataTower dataTower;
        float towerSpacing = _lineWidth / dataLevel.ArrayTowers.Count;
        for (int i = 0; i < this.dataLevel.ArrayTowers.Count; i++) {
            dataTower = dataLevel.ArrayTowers[i];
            if (dataTower.HasChest) {
                Chests chestID = dataTower.ChestID;
                GameObject chestObject = Instantiate(prefabChest, GO_ContainerChests.transform);
                chestObject.transform.localPosition = new Vector3(towerSpacing * (float)dataTower.TowerIndex, 0f, 0f);
                ItemChestOnLine chestMarker = chestObject.GetComponent<ItemChestOnLine>();
                chestMarker.SetChest(chestID);
                if (dataTower.ChestTaken) {
                    chestMarker.canvasGroup.alpha = 0.65f;
                } else {
                    chestMarker.canvasGroup.alpha = 1f;
                }
                _arrayChests.Add(chestMarker);
                _arrayChestsTowers.Add(dataTower.TowerIndex);
            } else {
                
            }
        }
        PlayerCurrent.SetActive(true);
        // A non-zero time makes UpdatePlayerPlace tween from the marker's current fraction to 0
        // over 0.2 s, after a 0.3 s delay.
        UpdatePlayerPlace(0, 0.2f);
        UpdateChests();
        PlayerKilled.SetActive(false);
        Animate(1);
        // The orange tint stays until the 0.7 s tween completes; only its completion callback
        // restores white.
        LineProgress.color = new Color(1f, 174f / 255f, 0f, 1f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.7f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate {
            
        }), "onComplete", new Action(delegate {
            LineProgress.color = new Color(1f, 1f, 1f);
        })));
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Mode 1 animates both level items, mode 2 does nothing, and mode 3 fades the content in
    /// through SetToGameState. Other values are ignored.
    /// </summary>
    public void Animate(int anim) {
        if (anim == 1) {
            ItemLevelFrom.Animate(1);
            ItemLevelTo.Animate(1);
        } else {
            if (anim == 2) {
                return;
            }
            if (anim == 3) {
                SetToGameState(true);
            }
        }
    }

    /// <summary>
    /// Re-applies the taken or untaken alpha to the existing markers. A counter that rises only on
    /// chest towers maps each one to its marker, so HasChest must match the flags used when the
    /// markers were built, or the indices shift.
    /// </summary>
    public void UpdateChests() {
        int count = -1;
        for (int i = 0; i < dataLevel.ArrayTowers.Count; i++) {
            DataTower dataTower = dataLevel.ArrayTowers[i];
            if (dataTower.HasChest) {
                count++;
                ItemChestOnLine itemChestOnLine = _arrayChests[count];
                if (dataTower.ChestTaken) {
                    itemChestOnLine.canvasGroup.alpha = 0.65f;
                } else {
                    itemChestOnLine.canvasGroup.alpha = 1f;
                }
            } else {
                
            }
        }
    }

    /// <summary>
    /// When the player reaches a tower with a chest, that chest becomes opaque and scales from its
    /// base scale to twice the base in 0.2 s. After a 0.5 s delay it fades from alpha 1 to 0.4
    /// while shrinking back. Only the first matching entry is handled.
    /// </summary>
    public void CheckTower(int towerIndex) {
        for (int i = 0; i < _arrayChestsTowers.Count; i++) {
            if (_arrayChestsTowers[i] == towerIndex) {
                ItemChestOnLine itemChestOnLine = _arrayChests[i];
                itemChestOnLine.canvasGroup.alpha = 1f;
                iTween.ValueTo(itemChestOnLine.gameObject, iTween.Hash("from", ManagerParams.ChestScaleOnLevelLine, "to", ManagerParams.ChestScaleOnLevelLine * 2f, "time", 0.2f, "easetype", iTween.EaseType.easeInBounce, "onupdate", new Action<float>(delegate(float newValue) {
                    itemChestOnLine.gameObject.transform.localScale = new Vector3(newValue, newValue, newValue);
                }), "onComplete", new Action(delegate {
                    // This fade tween is attached to the panel object, although its closure writes
                    // to the chest it captured.
                    iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.4f, "time", 0.15f, "delay", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
                        float scale = newValue;
                        itemChestOnLine.canvasGroup.alpha = newValue;
                        // Maps alpha 1..0.4 onto 1..0, so the scale runs from twice the base down
                        // to the base; for example, alpha 0.7 gives (0.7 - 0.4) / 0.6 = 0.5, which
                        // is 1.5 times the base.
                        scale -= 0.4f;
                        scale /= 0.6f;
                        scale = ManagerParams.ChestScaleOnLevelLine + ManagerParams.ChestScaleOnLevelLine * scale;
                        itemChestOnLine.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                    }), "onComplete", new Action(delegate {
                        SetColor(new Color(1f, 1f, 1f));
                    })));
                })));
                break;
            }
        }
    }

    /// <summary>
    /// Sets _arrayChests to null but leaves _arrayChestsTowers as it is; SetData and LevelUp create
    /// both lists anew right after calling this.
    /// </summary>
    public void RemoveChests() {
        if (_arrayChests != null) {
            for (int i = 0; i < _arrayChests.Count; i++) {
                Destroy(_arrayChests[i].gameObject);
            }
            _arrayChests = null;
        }
    }

    /// <summary>
    /// Shows the live player marker and fades the content from 0 to 1. With anim it fades over 0.2
    /// s after a 0.3 s delay; without anim it appears at once.
    /// </summary>
    public void SetToGameState(bool anim) {
        PlayerCurrent.SetActive(true);
        PlayerKilled.SetActive(false);
        CanvasGroup contentGroup = GO_Content.GetComponent<CanvasGroup>();
        contentGroup.alpha = 0f;
        if (anim) {
            GO_Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "delay", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
                contentGroup.alpha = newValue;
            }), "onComplete", new Action(delegate {
                
            })));
        } else {
            contentGroup.alpha = 1f;
            GO_Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        }
    }

    /// <summary>
    /// Swaps to the killed marker and fades the content out over 0.2 s. After a 0.3 s delay it
    /// fades the content back in while sliding it from y 0 up to y 333.
    /// </summary>
    public void SetToFinishState() {
        PlayerCurrent.SetActive(false);
        PlayerKilled.SetActive(true);
        CanvasGroup contentGroup = GO_Content.GetComponent<CanvasGroup>();
        RectTransform contentRect = GO_Content.GetComponent<RectTransform>();
        contentRect.anchoredPosition = new Vector2(0f, 0f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
            contentGroup.alpha = newValue;
        }), "onComplete", new Action(delegate {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear, "delay", 0.3f, "onupdate", new Action<float>(delegate(float newValue) {
                contentGroup.alpha = newValue;
                contentRect.anchoredPosition = new Vector2(0f, 333f * newValue);
            }), "onComplete", new Action(delegate {
                
            })));
        })));
    }

    /// <summary>
    /// Turns a tower index into a fraction of the line; index 5 of 10 towers gives 0.5, which puts
    /// the marker at 425 and fills half the line. A non-zero time tweens there after a 0.3 s delay,
    /// and zero jumps there at once.
    /// </summary>
    public void UpdatePlayerPlace(int currentTowerIndex, float time = 0f) {
        float p = (float)currentTowerIndex / (float)dataLevel.ArrayTowers.Count;
        if (time != 0f) {
            currentTowerIndex--;
            if (currentTowerIndex < 0) {
                currentTowerIndex = 0;
            }
            // Recovers the current fraction from the marker's x, which SetToLine always sets to
            // _lineWidth times the fraction.
            float p1 = PlayerPoint.anchoredPosition.x / _lineWidth;
            iTween.ValueTo(gameObject, iTween.Hash("from", p1, "to", p, "time", time, "delay", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
                SetToLine(newValue);
            }), "onComplete", new Action(delegate {
                
            })));
        } else {
            SetToLine(p);
        }
    }
    
    /// <summary>
    /// This is where the marker position and the line fill are set together, so they stay in step.
    /// </summary>
    private void SetToLine(float value) {
        PlayerPoint.anchoredPosition = new Vector2(_lineWidth * value, 0f);
        LineProgress.fillAmount = value;
    }

    /// <summary>
    /// Replaces the RGB of both player marker images and carries over an alpha read from an
    /// existing image colour, not from the color argument.
    /// </summary>
    public void SetColor(Color color) {
        Image killedImage = PlayerKilled.GetComponent<Image>();
        float a = killedImage.color.a;
        killedImage.color = new Color(color.r, color.g, color.b, a);
        Image currentImage = PlayerCurrent.GetComponent<Image>();
        a = currentImage.color.a;
        currentImage.color = new Color(color.r, color.g, color.b, a);
    }
}
