/*
 * Contract for pages that report looping and show a page by index.
 */
namespace UnityEngine.UI
{
    public interface IPage
    {
        bool PageIsLoop();
        void ShowPage(int index);
    }
}
