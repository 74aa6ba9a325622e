/*
 * Declares an attack item usable once per game after the turn's action, whose description is built
 * from the min and max target counts.
 */
using Puzzle;
using UnityEngine;

public partial class RandomAttack : Item
{
    public override string itemName
    {
        get
        {
            return "トーテキ";
        }
    }
    public override string itemKey
    {
        get
        {
            return "RandomAtk";
        }
    }

    public override string explanation
    {
        get
        {
            return string.Format( "1度だけ使用できます。\nランダムに{0}～{1}体を攻撃します。HPが1減ります", min, max );
        }
    }

    public override bool isUsing
    {
        get
        {
            return isUse;
        }
    }

    public override string useExplanation
    {
        get
        {
            return useMessage;
        }
    }

    /// <summary>
    /// Starts the UseItem coroutine without calling BaseUse first.
    /// </summary>
    public override void Use()
    {
        StartCoroutine( UseItem() );
    }

    public override USE useTime
    {
        get
        {
            USE use = USE.AFTER;
            // Unavailable when the current gameID equals preGameID, which starts at int.MinValue
            // so that a fresh item passes this check.
            if( Data.player.gameID == preGameID )
            {
                use = USE.NONE;
            }

            // Also unavailable when HP is 1 or less: HP 2 allows use, HP 1 does not.
            if( Data.player.hp <= 1 )
            {
                use = USE.NONE;
            }

            return use;
        }
    }

    private bool isClick = false;
    private bool isUse = false;
    /// <summary>
    /// Lower and upper target counts shown in explanation; 2 and 4 unless set in the Inspector.
    /// </summary>
    [SerializeField]
    private int min = 2;
    [SerializeField]
    private int max = 4;

    private string useMessage = string.Empty;

    private int preGameID = int.MinValue;
}
