/*
 * Shows a long vertical list using a small pool of row objects. Create makes enough rows to cover
 * the viewport plus a spare at each end and sizes the content to hold every item. Set then moves
 * each row to its slot for the current scroll position and passes the row to the callback with its
 * item index, and it runs again whenever the scrollbar moves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollControl : MonoBehaviour {

    [SerializeField]
    private GameObject nodePrefab;
    [SerializeField]
    private RectTransform scrollView;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private Scrollbar vertical;

    private Action<int, GameObject> setDelegate;
    private RectTransform[] nodes;
    private int visible;
    private int nodeCount;
    private float rate;

    private float nodeHeight;

    public void Create(int count, Action<int, GameObject> setAction)
    {
        setDelegate = setAction;

        RectTransform tmp = Instantiate(nodePrefab).transform as RectTransform;
        nodeHeight = tmp.sizeDelta.y;
        nodeCount = count;
        // With a 300-high viewport and 100-high rows, visible is 4 and six rows are pooled.
        visible = (int)(scrollView.sizeDelta.y / nodeHeight) + 1;
        nodes = new RectTransform[visible + 2];
        for (int i = 0; i < nodes.Length; i++)
        {
            if(i != 0)
                tmp = Instantiate(nodePrefab).transform as RectTransform;
            nodes[i] = tmp;
            nodes[i].SetParent(content, false);
        }

        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, count * nodes[0].sizeDelta.y);
        // This is the scroll range measured in rows. With 10 items, content 1000 minus viewport
        // 300 gives 7.
        rate = (content.sizeDelta.y - scrollView.sizeDelta.y) / nodeHeight;
        Set();

        // リスナーを登録
        vertical.onValueChanged.AddListener(delegate (float x)
        {
            Set();
        });

        var insetScrollViewport = scrollView.GetComponentInChildren<ScrollRect>().viewport;
        insetScrollViewport.anchorMin = new Vector2(0, 0);
        insetScrollViewport.anchorMax = new Vector2(1, 1);
    }

    public void Set()
    {
        // Scrollbar value 1 is the top. In the example above, value 0 gives pos 7, so rows for
        // items 6 to 11 are placed, and only 6 to 9 are filled because n must be below nodeCount.
        float pos = (1.0f - vertical.value) * rate;
        int idx = (int)pos;
        for(int i = 0; i < nodes.Length; i++)
        {
            int n = idx - 1 + i;
            Vector2 v = nodes[i].anchoredPosition;
            v.y = -nodeHeight / 2 - n * nodeHeight;
            nodes[i].anchoredPosition = v;
            if (n >= 0 && n < nodeCount)
                setDelegate(n, nodes[i].gameObject);
        }
    }
}
