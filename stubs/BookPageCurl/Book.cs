// Stand-in for the Book page-curl plug-in: Book keeps the page index; AutoFlip turns a page over PageFlipTime of game time, then moves the index by two (nothing drawn).
using System.Collections;
using UnityEngine;

public class Book : MonoBehaviour
{
    public int currentPage;
}

public class AutoFlip : MonoBehaviour
{
    public Book ControledBook;
    public float PageFlipTime = 1f;

    bool flipping;

    Book book { get { return ControledBook != null ? ControledBook : GetComponent<Book>(); } }

    public void FlipRightPage()
    {
        if (!flipping && book != null) StartCoroutine(Flip(2));
    }

    public void FlipLeftPage()
    {
        if (!flipping && book != null && book.currentPage > 0) StartCoroutine(Flip(-2));
    }

    // A hidden book stops its flip.
    void OnDisable() { flipping = false; }

    IEnumerator Flip(int step)
    {
        flipping = true;
        yield return new WaitForSeconds(PageFlipTime);
        book.currentPage += step;
        flipping = false;
    }
}
