/*
 * An item that lets the player aim at a block and reveals how many LEADER enemies lie in the
 * straight line through it along the chosen axis. SetHint runs as a coroutine: each frame it
 * clears block colors, raycasts from the mouse, highlights every block matching the target on the
 * other two rounded coordinates, and cycles the axis on MAGIC. A click or MIX press consumes the
 * item through BaseUse and spawns a LineHintPrefab under the LineHint canvas, registered with the
 * Hint on the GameController. The menu's cancel button ends the loop without BaseUse, and both
 * exits restore the cancel button and camera control.
 */
using Puzzle;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class LineHint : Item
{
    /// <summary>
    /// X, Y and Z are the directions a line can run; NUM is the count used to wrap the cycle, and
    /// NONE marks no axis.
    /// </summary>
    public enum AXIS
    {
        NONE = -1,
        X = 0,
        Y,
        Z,
        NUM
    }

    [SerializeField]
    private GameObject textPrefab = null;

    /// <summary>
    /// Set by the menu's cancel button and read once per frame in SetHint, which clears it before
    /// leaving.
    /// </summary>
    private bool isCansel = false;
    private bool isUse = false;

    public override string itemName
    {
        get
        {
            return "レックルー";
        }
    }
    public override string itemKey
    {
        get
        {
            return "LineHint";
        }
    }

    public override string explanation
    {
        get
        {
            return "指定した列にいるリーダーの数がわかります";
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
            string message = baseMessage;
            message += string.Format( "左クリックで決定\n{0}で方向を変更します", Data.key[ KeyData.KEY.MAGIC ].ToString() );

            return message;
        }
    }

    /// <summary>
    /// BaseUse is not called here, so opening the selection and then cancelling does not consume
    /// the item.
    /// </summary>
    public override void Use()
    {
        StartCoroutine( SetHint() );
    }

    public override USE useTime
    {
        get
        {
            return USE.AFTER;
        }
    }

    private IEnumerator SetHint()
    {
        isUse = true;

        CameraControl cameraControl = Camera.main.GetComponent<CameraControl>();
        cameraControl.isActive = true;
        Block[] blocks = GameObject.FindGameObjectsWithTag( "Block" )
            .Select( x => x.GetComponent<Block>() ).ToArray();
        Cube cube = GameObject.FindGameObjectWithTag( "GameController" ).GetComponent<Cube>();

        Hint hint = cube.GetComponent<Hint>();

        GameObject canvas = GameObject.FindGameObjectWithTag( "LineHint" );
        AXIS axis = AXIS.X;


        bool isContinue = true;

        Menu menu = GameObject.FindGameObjectWithTag( "Menu" ).GetComponent<Menu>();

        // Kept in a local so the same delegate is passed to SetClickEvent both when hooking the
        // cancel button and when releasing it at the end.
        UnityAction cancelEvent = () =>
        {
            OnCansel();
        };

        menu.SetActive( Menu.UI.ITEM_USE_CANCEL, true );
        menu.SetClickEvent( Menu.UI.ITEM_USE_CANCEL, false, cancelEvent );
        while( isContinue )
        {
            if( isCansel )
            {
                isCansel = false;
                break;
            }

            if( Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
            {
                // Cycles X to Y to Z and back to X, since NUM is 3.
                axis = ( AXIS )( ( ( int )axis + 1 ) % ( int )AXIS.NUM );//次へ
            }

            // Clears last frame's highlight before the current line is painted, so moving the
            // cursor does not leave stale selections.
            cube.ResetBlockColor( false );
            Block target = GetBlock();

            if( target != null )
            {
                List<Block> targets = new List<Block>();
                // The target matches itself in Check, so targets always holds at least one entry,
                // which LineHintPrefab.SetHint relies on.
                foreach( var block in blocks )
                {
                    if( Check( axis, target, block ) )
                    {
                        targets.Add( block );
                        cube.SetSelectMaterial( block );
                    }
                }

                // Confirmation is only possible while the cursor is over a block; MAGIC is left
                // out here because it changes the axis.
                if( Input.GetMouseButtonDown( 0 ) ||
                    Data.key.GetKeyDown( KeyData.KEY.MIX ) )
                {
                    BaseUse();
                    GameObject t = Instantiate( textPrefab );
                    t.transform.position = Vector3.zero;
                    t.transform.SetParent( canvas.transform );
                    LineHintPrefab lhp = t.GetComponent<LineHintPrefab>();

                    lhp.SetHint( axis, targets );
                    hint.AddLineHint( lhp );

                    isContinue = false;
                    // break leaves the loop directly, so the cleanup after it runs on confirm as
                    // well as on cancel.
                    break;
                }
            }

            yield return null;
        }
        menu.SetClickEvent( Menu.UI.ITEM_USE_CANCEL, true, cancelEvent );
        menu.SetActive( Menu.UI.ITEM_USE_CANCEL, false );

        cameraControl.isActive = false;
        isUse = false;
    }

    private bool Check( AXIS axis, Block block1, Block block2 )
    {
        bool ok = false;

        // Rounded positions are compared, so blocks at slightly different float positions still
        // count as one grid cell. For X, blocks at (0,1,2) and (3,1,2) share y and z and are in
        // the same line.
        switch( axis )
        {
            case AXIS.X:
                if( Mathf.RoundToInt( block1.transform.position.y ) != Mathf.RoundToInt( block2.transform.position.y ) ) { break; }
                if( Mathf.RoundToInt( block1.transform.position.z ) != Mathf.RoundToInt( block2.transform.position.z ) ) { break; }
                ok = true;
                break;

            case AXIS.Y:
                if( Mathf.RoundToInt( block1.transform.position.x ) != Mathf.RoundToInt( block2.transform.position.x ) ) { break; }
                if( Mathf.RoundToInt( block1.transform.position.z ) != Mathf.RoundToInt( block2.transform.position.z ) ) { break; }
                ok = true;
                break;

            case AXIS.Z:
                if( Mathf.RoundToInt( block1.transform.position.y ) != Mathf.RoundToInt( block2.transform.position.y ) ) { break; }
                if( Mathf.RoundToInt( block1.transform.position.x ) != Mathf.RoundToInt( block2.transform.position.x ) ) { break; }
                ok = true;
                break;
        }

        return ok;
    }

    private Block GetBlock()
    {
        Block target = null;

        Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
        RaycastHit hit;
        // The ray is limited to the Block layer, and the hit must also carry the Block tag.
        // Otherwise null is returned and nothing is highlighted that frame.
        if( Physics.Raycast( ray, out hit, Mathf.Infinity, LayerMask.GetMask( new string[] { "Block" } ) ) )
        {
            if( hit.transform.gameObject.tag == "Block" )
            {
                target = hit.transform.GetComponent<Block>();
            }
        }

        return target;
    }

    private void OnCansel()
    {
        isCansel = true;
    }
}
