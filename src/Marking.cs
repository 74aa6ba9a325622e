/*
 * An item that places a blinking mark on one block the player picks. A small state machine driven
 * by Update moves from WAIT to CLICK_WAIT when Use is called, then to MARK after the next click or
 * MIX/MAGIC press, and back to WAIT once a mark is placed or the menu's cancel button is pressed.
 * Use hooks the cancel button and enables camera control, and both ways out of MARK undo that.
 * marks counts placed marks: it is raised here, lowered by MarkPrefab when a linked mark is
 * destroyed, and used by useTime to stop marking once there are as many marks as enemy blocks.
 */
using Puzzle;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Marking : Item
{
    private enum STEP
    {
        NONE = -1,

        WAIT = 0,
        CLICK_WAIT,
        MARK,

        NUM
    }

    /// <summary>
    /// Transitions are requested through nextStep and applied at the start of the next Update,
    /// where entry actions run. NONE in nextStep means no transition is pending.
    /// </summary>
    private STEP step = STEP.NONE;
    private STEP nextStep = STEP.WAIT;

    [SerializeField]
    private GameObject markPrefab = null;
    private GameObject mark = null;
    [HideInInspector]
    public int marks = 0;

    private Menu menu = null;
    private UnityAction cancelEvent = null;
    private bool isCancel = false;

    public override string itemName
    {
        get
        {
            return "グンキーマ";
        }
    }
    public override string itemKey
    {
        get
        {
            return "Marking";
        }
    }

    public override string explanation
    {
        get
        {
            return "ブロック１つに印をつけられます";
        }
    }

    public override bool isUsing
    {
        //使用可能になったら true, 印から手を離したら false
        get
        {
            // Also true before the first Update, while the initial WAIT request is still pending.
            return ( nextStep != STEP.NONE ) || ( step != STEP.WAIT );
        }
    }

    public override string useExplanation
    {
        get
        {
            string message = baseMessage;

            switch( step )
            {
                case STEP.MARK:
                    message += "左クリックで印をつけます\n";
                    break;
            }

            return message;
        }
    }

    public override void Use()
    {
        nextStep = STEP.CLICK_WAIT;
        menu = GameObject.FindGameObjectWithTag( "Menu" ).GetComponent<Menu>();
        cancelEvent = () =>
        {
            OnCancel();
        };
        menu.SetActive( Menu.UI.ITEM_USE_CANCEL, true );
        menu.SetClickEvent( Menu.UI.ITEM_USE_CANCEL, false, cancelEvent );

        Camera.main.GetComponent<CameraControl>().isActive = true;
    }

    public override USE useTime
    {
        get
        {
            USE use = USE.BEFORE;
            int enemyNum = GameObject
                .FindGameObjectsWithTag( "Block" )
                .Select( x => x.GetComponent<Block>() )
                .Where( x => x.enemy != null )
                .Where( x => x.enemy.enemyType != Enemy.TYPE.NONE )
                .Count();

            // Enemy blocks are those with an enemy whose type is not NONE. For example, 5 such
            // blocks and 5 marks make the item unusable.
            if( marks >= enemyNum )
            {
                use = USE.NONE;
            }

            return use;
        }
    }

    private void Update()
    {
        if( nextStep != STEP.NONE )
        {
            step = nextStep;
            nextStep = STEP.NONE;

            // Entering MARK creates the mark and links it to this item, so destroying it later
            // decrements marks.
            switch( step )
            {
                case STEP.MARK:
                    mark = Instantiate( markPrefab );
                    mark.GetComponent<MarkPrefab>().SetMarking( this );
                    break;
            }
        }

        switch( step )
        {
            // A cancel pressed during CLICK_WAIT is not acted on here. It stays pending and is
            // handled by SelectBlock on the first MARK frame, right after the mark is created.
            case STEP.CLICK_WAIT:
                if(
                    Input.GetMouseButtonDown( 0 ) ||
                    Data.key.GetKeyDown( KeyData.KEY.MIX ) ||
                    Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
                {
                    nextStep = STEP.MARK;
                }
                break;

            case STEP.MARK:
                SelectBlock();
                break;
        }
    }

    /// <summary>
    /// Cancel destroys the unplaced mark without calling BaseUse, so the item is not consumed; the
    /// mark is unhooked first, since it was never counted in marks.
    /// </summary>
    private void SelectBlock()
    {
        if( isCancel )
        {
            if( mark != null )
            {
                mark.GetComponent<MarkPrefab>().SetMarking( null );
                Destroy( mark );
            }
            nextStep = STEP.WAIT;
            isCancel = false;

            Camera.main.GetComponent<CameraControl>().isActive = false;
            menu.SetClickEvent( Menu.UI.ITEM_USE_CANCEL, true, cancelEvent );
            menu.SetActive( Menu.UI.ITEM_USE_CANCEL, false );
            return;
        }

        Block target = GetBlock();
        if( target == null )
        {
            // With no block under the cursor, the mark is moved 100 units above the cursor's world
            // point.
            mark.transform.position = Camera.main.ScreenToWorldPoint( Input.mousePosition ) + Vector3.up * 100.0f;
        }
        else
        {
            mark.transform.position = target.transform.position;
            if(
                Input.GetMouseButtonDown( 0 ) ||
                Data.key.GetKeyDown( KeyData.KEY.MIX ) ||
                Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
            {
                // A block whose isMarking is true is skipped; the press is ignored and the step
                // stays at MARK.
                if( !target.isMarking )
                {
                    // The item is consumed only here, when a mark is actually placed. Parenting
                    // the mark to the block makes it follow that block.
                    BaseUse();
                    mark.transform.parent = target.transform;
                    marks++;
                    nextStep = STEP.WAIT;
                    isCancel = false;

                    Camera.main.GetComponent<CameraControl>().isActive = false;
                    menu.SetClickEvent( Menu.UI.ITEM_USE_CANCEL, true, cancelEvent );
                    menu.SetActive( Menu.UI.ITEM_USE_CANCEL, false );
                }
            }
        }
    }

    /// <summary>
    /// Same ray test as in LineHint: Block layer only, Block tag required, and null on a miss.
    /// </summary>
    private Block GetBlock()
    {
        Block target = null;

        Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

        RaycastHit hit;
        if( Physics.Raycast( ray, out hit, Mathf.Infinity, LayerMask.GetMask( new string[] { "Block" } ) ) )
        {
            if( hit.transform.gameObject.tag == "Block" )
            {
                target = hit.transform.GetComponent<Block>();
            }
        }

        return target;
    }

    private void OnCancel()
    {
        isCancel = true;
    }
}
