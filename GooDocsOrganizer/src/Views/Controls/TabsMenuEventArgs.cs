/*
 * Event data that carries a single current index for a tabs menu.
 */
using System;

namespace GooDocsOrganizer.Views.Controls
{
    public class TabsMenuEventArgs : EventArgs
    {
        public int CurrentIndex;
    }
}
