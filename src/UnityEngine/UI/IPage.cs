/*
 * Contract for paged views: show a page by index and report whether paging loops.
 */
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public interface IPage
    {
        void ShowPage(int index);
        bool PageIsLoop();
    }
}
