/*
 * Lets a pager host count, build and clear pages by index.
 */
using Android.Views;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    internal interface IViewPagerParent
    {
        int PageCount();
        View LoadPage(int pageIndex);
        void ClearPageItemViews(int pageIndex);
    } 
}
