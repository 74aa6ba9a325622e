/*
 * Index entry that stores its page number and book through SetClickEvent, and on click asks the
 * book to jump to that page.
 */
using UnityEngine;

namespace Galley
{
    public class PageTitle : MonoBehaviour
    {
        private int index;
        private Book book;

        public void SetClickEvent(int index, Book book)
        {
            this.index = index;
            this.book = book;
        }

        public void OnClick()
        {
            book.MoveToIndex(index);
        }
    }
}
