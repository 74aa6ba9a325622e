using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two books: the story chapter shown before a level, and the gallery of pages with the
/// story chapters already seen.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The story book: the page stacks under each side and the spine, the open pages, and the
	/// end image shown once the book closes.
	/// </summary>
	private static void Story()
	{
		Build.Make("Root", null, typeof(Story.Root));
		GameObject canvas = Build.MakeUI("Canvas", null);
		Story.Book book = Build.MakeUI("Book", canvas.transform, typeof(Story.Book)).GetComponent<Story.Book>();
		book.tag = "Menu";
		Build.Set(book, "backCenter", Build.Image("BackCenter", book.transform).rectTransform);
		Build.Set(book, "leftBackPages", Enumerable.Range(1, 3).Select(i => Build.Image("LeftBack" + i, book.transform).rectTransform).ToArray());
		Build.Set(book, "rightBackPages", Enumerable.Range(1, 3).Select(i => Build.Image("RightBack" + i, book.transform).rectTransform).ToArray());
		Pages(book);
		Image fin = Build.Image("Fin", book.transform);
		fin.gameObject.SetActive(false);
		Build.Set(book, "finImage", fin);
	}

	/// <summary>
	/// The gallery: the book, its index of page titles (shown while the pointer is at the left
	/// edge, which the camera reads), the collection rate that opens the last pages, the zoomed
	/// figure shown over it when the left page is clicked, and Return.
	/// </summary>
	private static void Galley()
	{
		MainCamera(new Vector3(0f, 0f, -10f), Vector3.zero);
		Galley.Root root = Build.Make("Root", null, typeof(Galley.Root)).GetComponent<Galley.Root>();
		GameObject canvas = Build.MakeUI("Canvas", null);
		Galley.Book book = Build.MakeUI("Book", canvas.transform, typeof(Galley.Book)).GetComponent<Galley.Book>();
		book.tag = "Menu";
		Button figure = Pages(book).gameObject.AddComponent<Button>();
		figure.onClick.AddListener(() => book.ZoomImage(true));
		Build.Set(book, "rateValue", Build.Label("RateValue", canvas.transform, string.Empty));

		// The index: a chapter node holds its name (child 0) and its page titles (child 1).
		Galley.Index index = book.GetComponent<Galley.Index>();
		GameObject indexUI = Build.MakeUI("Index", canvas.transform);
		Build.Set(index, "indexUI", indexUI.transform);
		Build.Set(index, "scrollContent", Build.MakeUI("Content", indexUI.transform).transform);
		Build.Set(index, "scrollBar", Build.MakeUI("Scrollbar", indexUI.transform, typeof(Scrollbar)).GetComponent<Scrollbar>());
		GameObject chapter = Build.MakeUI("Chapter", null);
		Build.Label("Name", chapter.transform, string.Empty);
		Build.MakeUI("Pages", chapter.transform);
		Build.Set(index, "nodePrefab", Engine.MakePrefab(chapter));
		GameObject pageTitle = Build.MakeUI("PageTitle", null, typeof(Button), typeof(Galley.PageTitle));
		Build.Label("Text", pageTitle.transform, string.Empty);
		pageTitle.GetComponent<Button>().onClick.AddListener(pageTitle.GetComponent<Galley.PageTitle>().OnClick);
		Build.Set(index, "pageTitlePrefab", Engine.MakePrefab(pageTitle));

		GameObject zoom = Build.MakeUI("Zoom", canvas.transform);
		Build.Set(book, "zoomImage", Build.Image("ZoomImage", zoom.transform));
		zoom.SetActive(false);
		Build.Button("Return", canvas.transform, "戻る", root.OnReturn);
	}

	/// <summary>
	/// The halves of an open book, each with its page as child 0: a figure on Left and MLeft, the
	/// text set through HyphenationJpn on Right and MRight. Returns the left page's figure.
	/// </summary>
	private static Image Pages(MonoBehaviour book)
	{
		Image figure = Build.Image("Figure", Half(book, "left", "Left"));
		Build.MakeUI("Text", Half(book, "right", "Right"), typeof(HyphenationJpn));
		Build.Image("Figure", Half(book, "mleft", "MLeft"));
		Build.MakeUI("Text", Half(book, "mright", "MRight"), typeof(HyphenationJpn));
		return figure;
	}

	private static Transform Half(MonoBehaviour book, string field, string name)
	{
		Transform half = Build.MakeUI(name, book.transform).transform;
		Build.Set(book, field, half);
		return half;
	}
}
