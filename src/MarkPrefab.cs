/*
 * Animates a marker by fading its material color through colors in a loop. When destroyed, it
 * tells its Marking so that item's placed-mark count drops.
 */
using Puzzle;
using UnityEngine;

public class MarkPrefab : MonoBehaviour
{
    private Material mat = null;
    [SerializeField]
    private float time = 0.2f;
    [SerializeField]
    private Color[] colors = null;
    private int index = 0;
    private int nextIndex = 0;
    private float timer = 0.0f;
    private Marking marking = null;


    private void Start()
    {
        // sharedMaterial is edited, so the color change applies to every renderer using that
        // material.
        mat = GetComponentInChildren<Renderer>().sharedMaterial;
        index = 0;
        nextIndex = 1;
        // colors needs at least one entry; with only one, nextIndex wraps to 0 and the color stays
        // fixed.
        nextIndex %= colors.Length;
        mat.color = colors[ index ];
    }

    private void Update()
    {
        timer += Time.deltaTime;
        float rate = 0.0f;
        if( time <= 0.0f )
        {
            rate = 1.0f;
        }
        else
        {
            rate = timer / time;
        }

        rate = Mathf.Clamp01( rate );
        Color col = Color.clear;
        // With time 0.2, each fade lasts 0.2 seconds. On reaching 1 the color snaps to the target,
        // the pair advances (2 wraps to 0 for three colors), and the timer restarts, dropping any
        // overshoot.
        if( rate < 1.0f )
        {
            col = Color.Lerp( colors[ index ], colors[ nextIndex ], rate );
        }
        else
        {
            col = colors[ nextIndex ];
            index = nextIndex;
            nextIndex++;
            nextIndex %= colors.Length;
            timer = 0.0f;
        }

        mat.color = col;
    }

    public void SetMarking( Marking marking )
    {
        this.marking = marking;
    }

    private void OnDestroy()
    {
        // Only a mark linked by SetMarking decrements; Marking unlinks a cancelled mark, which was
        // never counted, before destroying it.
        if( marking != null )
        {
            marking.marks--;
        }
    }
}
