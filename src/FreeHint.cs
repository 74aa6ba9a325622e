/*
 * An item that shows, for every layer of the puzzle, how many blocks tagged Block hold a LEADER
 * enemy at that height. The first time its coroutine runs, it builds a canvas with one Text per
 * layer plus a top and a bottom label, fills them with ReCalc, and waits for a click or a
 * MIX/MAGIC key to clear isUsing. The panel and isActive stay up after that until SetActiveFalse
 * destroys the canvas. ReCalc is public, so the counts can be refreshed while the panel is shown.
 */
using Puzzle;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class FreeHint : Item
{
    [SerializeField]
    private GameObject freeHintCanvas = null;
    [SerializeField]
    private GameObject freeHintText = null;
    private GameObject canvas = null;
    /// <summary>
    /// Length is puzzleSize + 2. Index 0 is the bottom label, the last index is the top label, and
    /// the indices between are layers.
    /// </summary>
    private Text[] texts = null;

    private bool isUse = false;

    public override string itemName
    {
        get
        {
            return "ナーイ";
        }
    }
    public override string itemKey
    {
        get
        {
            return "FreeHint";
        }
    }

    public override string explanation
    {
        get
        {
            return "リーダーが何段目にいるのかを調べます";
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
            return baseMessage;
        }
    }

    public override void Use()
    {
        BaseUse();
        StartCoroutine( UseItem() );
    }

    public override USE useTime
    {
        get
        {
            return USE.AFTER;
        }
    }

    public void SetActiveFalse()
    {
        // Clearing canvas and texts makes the next use rebuild both and recount.
        if( this.canvas != null )
        {
            Destroy( this.canvas );
            this.canvas = null;
            this.texts = null;
            this.isActive = false;
        }
    }
    
    public bool isActive
    {
        get;
        private set;
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        isActive = true;

        // A second use while the panel exists reuses the canvas and texts without calling ReCalc.
        if( canvas == null )
        {
            canvas = Instantiate( freeHintCanvas );
        }

        if( texts == null )
        {
            texts = new Text[Data.stage.puzzleSize + 2];

            //上と下にあるので+2する

            int i = texts.Length;
            // Filled from the last index down, with each Text appended to the canvas's first
            // child, so the hierarchy order runs from the top label down to the bottom label.
            while( i > 0 )
            {
                Text t = Instantiate( freeHintText ).gameObject.GetComponent<Text>();
                t.transform.SetParent( canvas.transform.GetChild( 0 ), false );
                texts[ i - 1 ] = t;
                i--;
            }

            ReCalc();
        }

        while( true )
        {
            if(
                Input.GetMouseButtonDown( 0 ) ||
                Data.key.GetKeyDown( KeyData.KEY.MIX ) ||
                Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
            {
                break;
            }
            yield return null;
        }

        isUse = false;
    }
    
    public void ReCalc()
    {
        if( texts == null )
        {
            return;
        }

        GameObject[] blocks = GameObject.FindGameObjectsWithTag( "Block" );

        string format = "  {0}段目 {1}個";

        texts[ texts.Length - 1 ].text = "上";
        // Row i - 1 shows layer number i - 1 and counts leaders whose rounded y is i - 2. With
        // puzzleSize 3, texts[3] covers y 2 as layer 3 and texts[1] covers y 0 as layer 1.
        for( int i = texts.Length - 1; i > 1; i-- )
        {
            //上下の表示を使わないので-2する
            int cnt = 0;
            foreach( var b in blocks )
            {
                Block block = b.GetComponent<Block>();
                // Positions are rounded so that small float offsets still land in the right layer.
                if( Mathf.RoundToInt( block.transform.position.y ) == i - 2 &&
                    block.enemy.enemyType == Enemy.TYPE.LEADER )
                {
                    cnt++;
                }
            }

            texts[ i - 1 ].text = string.Format( format, i - 1, cnt );
        }
        texts[ 0 ].text = "下";
    }
}
