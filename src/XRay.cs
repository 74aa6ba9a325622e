/*
 * An item used after the turn that briefly shows what is inside the blocks. Use shows the cancel
 * button on the Menu and hooks OnCancel to it. The coroutine turns on camera control, waits for
 * one press and then a second one, then waits 10 frames. Unless cancelled, it calls BaseUse, gives
 * every block tagged "Block" the shared blockMaterial, and runs Show, which fades that material's
 * alpha out and back. It then restores each block's own material. Cleanup then runs on both paths.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class XRay : Item {

    private Puzzle.Hint hintCash;
    private Puzzle.Hint hint
    {
        get{
            if(hintCash == null)
            {
                hintCash = GameObject.FindGameObjectWithTag("GameController").GetComponent<Puzzle.Hint>();
            }
            return hintCash;
        }
    }
    private Puzzle.Menu menu;
    /// <summary>
    /// The same delegate instance is passed to both SetClickEvent calls, at setup and at cleanup.
    /// </summary>
    private UnityEngine.Events.UnityAction cancelEvent;

	private bool isUse;
	/*-----------------------------------------------*/
	//待機時間
	//SERIALIZE
	[SerializeField]
	private float time = 0.5f;
	//フェードの時間
	//SERIALIZE
	[SerializeField]
	private float fadeTime = 0.1f;
	//元
	//SERIALIZE
	[SerializeField]
	private int startAlpha;
	//先
	//SERIALIZE
	[SerializeField]
	private int endAlpha;
	/*-----------------------------------------------*/
	//ブロックの素材
	//SERIALIZE
	[SerializeField]
	private Material blockMaterial;

    private bool isClick;
    private bool isCancel;

    public override string itemName
    {
        get { return "シールリア"; }
    }

    public override string itemKey
    {
        get { return "XRay"; }
    }

    public override string explanation
    {
        get { return "一瞬だけブロックの中身を見ることができます"; }
    }

    public override bool isUsing
    {
        get { return isUse; }
    }

    public override string useExplanation
    {
        get {
            string s = baseMessage;
            // The hint text is added only after the first press has been taken.
            if (isClick) s += "左クリックで透明になります\n向きに気を付けて！\n";
            return s;
        }
    }

    public override void Use()
    {
        menu = GameObject.FindGameObjectWithTag("Menu").GetComponent<Puzzle.Menu>();
        cancelEvent = delegate()
        {
            OnCancel();
        };
        menu.SetActive(Puzzle.Menu.UI.ITEM_USE_CANCEL, true);
        menu.SetClickEvent(Puzzle.Menu.UI.ITEM_USE_CANCEL, false, cancelEvent);
        StartCoroutine(UseItem());
    }

    /*-----------------------------------------------*/
    /*非公開メンバ関数*/
    /*-----------------------------------------------*/
    private IEnumerator UseItem()
    {
        isUse = true;
        isClick = false;
        var cameraControl = Camera.main.GetComponent<Puzzle.CameraControl>();
        cameraControl.isActive = true;

        while (!isClick)
        {
            if (Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || Data.key.GetKeyDown(KeyData.KEY.MAGIC)) isClick = true;
            yield return null;
        }

        // The second press starts the reveal after a 10-frame wait.
        while (true)
        {
            if(Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || Data.key.GetKeyDown(KeyData.KEY.MAGIC))
            {
                const int FRAME = 10;
                for (int i = 0; i < FRAME; i++)
                {
                    yield return null;
                }
                break;
            }
            yield return null;
        }

        //キャンセルしてない時は
        if(!isCancel)
        {
            // Unlike the other items, BaseUse is only called on the path that is not cancelled.
            BaseUse();
            var blocks = GameObject.FindGameObjectsWithTag("Block").Select(x => x.GetComponent<Puzzle.Block>()).ToArray();

            var blockOriginalMaterials = new Material[blocks.Length];
            var rends = new Renderer[blocks.Length];

            hint.SetInvisible(false);
            for (int i = 0; i < blocks.Length; i++)
            {
                rends[i] = blocks[i].GetComponent<Renderer>();
                blockOriginalMaterials[i] = rends[i].material;
                // All blocks share one material, so each alpha change in Show affects them
                // together.
                rends[i].material = blockMaterial;
            }

            yield return StartCoroutine(Show());

            for (int i = 0; i < blocks.Length; i++)
            {
                rends[i] = blocks[i].GetComponent<Renderer>();
                rends[i].material = blockOriginalMaterials[i];
            }

        }
        // This cleanup runs whether or not the use was cancelled and leaves the flags ready for
        // the next use.
        hint.SetInvisible(true);
        cameraControl.isActive = false;
        menu.SetClickEvent(Puzzle.Menu.UI.ITEM_USE_CANCEL, true, cancelEvent);
        menu.SetActive(Puzzle.Menu.UI.ITEM_USE_CANCEL, false);
        isUse = false;
        isClick = false;
        isCancel = false;
    }

    private IEnumerator Show()
    {
        float timer = 0f;
        float rate = 1f;
        do
        {
            timer += Time.deltaTime;
            // With a fadeTime of zero or less, the rate is 1 at once and the loop ends after one
            // frame.
            if (fadeTime <= 0f)
            {
                rate = 1f;
            }
            else
            {
                // For example, with fadeTime 0.1 and frames of 0.033 s the rate goes 0.33, 0.67
                // and 1.0.
                rate = timer / fadeTime;
            }

            rate = Mathf.Clamp01(rate);

            var c = blockMaterial.color;
            c.a = Mathf.Lerp(startAlpha / 255f, endAlpha / 255f, rate);
            blockMaterial.color = c;

			yield return null;
		} while (timer < fadeTime);

        var co = blockMaterial.color;
        co.a = endAlpha / 255f;
        blockMaterial.color = co;
        // The revealed alpha is held for time seconds before fading back.
        yield return new WaitForSeconds(time);

        timer = 0f;
        do
        {
            timer += Time.deltaTime;
            if (fadeTime <= 0f)
            {
                rate = 1f;
            }
            else
            {
                rate = timer / fadeTime;
            }

            rate = Mathf.Clamp01(rate);

            var c = blockMaterial.color;
            // The same fade as above in reverse, ending at startAlpha.
            c.a = Mathf.Lerp(endAlpha / 255f, startAlpha / 255f, rate);
            blockMaterial.color = c;

            yield return null;
        } while (timer < fadeTime);

        co = blockMaterial.color;
        co.a = startAlpha / 255f;
        blockMaterial.color = co;
    }

    public override USE useTime
    {
        get { return USE.AFTER; }
    }

    private void OnCancel()
    {
        isCancel = true;
    }
}
