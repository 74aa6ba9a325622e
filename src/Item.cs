/*
 * Abstract base for spells the player casts. Subclasses supply the name, key, timing and texts;
 * the MP cost is looked up in Data.magic by itemKey, and BaseUse charges that cost and records the
 * use in the current stage's player data.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    [HideInInspector]
    public bool willUse = false;

    public abstract void Use();

    public enum USE
    {
        NONE,

        BEFORE,
        AFTER,
        BOTH
    };
    public abstract USE useTime { get; }

    public abstract string itemName { get; }
    protected string baseMessage
    {
        get
        {
            return itemName + "を唱えた\n";
        }
    }
    public abstract string itemKey { get; }

    public int need
    {
        get
        {
            return Data.magic[itemKey];
        }
    }

    public abstract string explanation { get; }

    public abstract bool isUsing { get; }
    public abstract string useExplanation { get; }

    protected void Start()
    {
        Data.player.SetID(this);
    }

    /// <summary>
    /// Deducts the cost and appends this item to the stage's item list on every use. It then
    /// increments the per-stage use count, starting at 1, and clears willUse.
    /// </summary>
    protected void BaseUse()
    {
        Data.player.mp -= need;
        Data.player.stages[Data.player.stageNum].items.Add(this);
        PlayerData.StagePlayerData s = Data.player.stages[Data.player.stageNum];
        if (s.useItems.ContainsKey(this))
        {
            s.useItems[this]++;
        }
        else
        {
            s.useItems.Add(this, 1);
        }
        willUse = false;
    }
}
