/*
 * Picks which links of a menu stay shown when only the most used ones are displayed, and keeps
 * group separators in place once links are hidden. BuildRecentList orders links by RecentIndex.
 * GetMostRecentItemCount chooses how many to keep from the spread of click counts and
 * MostRecentItemsPercent. BuildVisibleLinksList takes that many and restores menu order.
 * CreateInternalGroups moves a hidden link's BeginGroup onto the next shown link through
 * internalBeginGroup, which ClearInternalGroups resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.Alerter;
using System.Drawing.Design;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.Skins;
using DevExpress.XtraBars.Docking2010;
using DevExpress.Office.Utils;
using TypeConverter = DevExpress.Office.Utils.TypeConverter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToolbarForm;

namespace DevExpress.XtraBars.Utils
{
    #region BarManagerRecentHelper
    public class BarManagerRecentHelper
    {
        BarManager manager;
        public BarManagerRecentHelper(BarManager manager) { this.manager = manager; }
        public BarManager Manager { get { return manager; } }
        public virtual void ClearInternalGroups(ICollection visibleLinks)
        {
            foreach (BarItemLink link in visibleLinks) link.internalBeginGroup = false;
        }
        public virtual void CreateInternalGroups(IList visibleLinks, IList reallyVisibleLinks)
        {
            // index is the slot just after the last shown link met so far. A hidden link with
            // BeginGroup marks reallyVisibleLinks[index] and advances index. Example: visible [A,
            // B(group), C], shown [A, C]: A sets index 1, B marks C and moves index to 2, and C
            // sets index 2.
            int index = 0;
            for (int i = 0; i < visibleLinks.Count; i++)
            {
                BarItemLink link = visibleLinks[i] as BarItemLink;
                bool group = link.BeginGroup;
                if (reallyVisibleLinks.Contains(link))
                {
                    group = false;
                    index = reallyVisibleLinks.IndexOf(link) + 1;
                }
                else
                {
                    // Once index is past the end of the shown list, no later link can receive a
                    // group, so the walk ends.
                    if (index >= reallyVisibleLinks.Count) return;
                    if (group)
                    {
                        (reallyVisibleLinks[index++] as BarItemLink).internalBeginGroup = true;
                    }
                    group = false;
                }
            }
        }
        class MyRecentLinkComparer : IComparer
        {
            IList visibleList;
            bool useVisibleIndex;
            internal MyRecentLinkComparer(IList visibleList, bool useVisibleIndex)
            {
                this.visibleList = visibleList;
                this.useVisibleIndex = useVisibleIndex;
            }
            /// <summary>
            /// A link's rank is its position in visibleList or its RecentIndex. In Compare, a
            /// negative rank (not found, or no recent index) sorts after every non-negative one.
            /// </summary>
            int GetCompareValue(BarItemLink link)
            {
                if (useVisibleIndex) return visibleList.IndexOf(link);
                return link.RecentIndex;
            }
            int IComparer.Compare(object a, object b)
            {
                int aV = GetCompareValue(a as BarItemLink);
                int bV = GetCompareValue(b as BarItemLink);
                if (aV == bV) return 0;
                if (aV < 0) return 1;
                if (bV < 0) return -1;
                return Comparer.Default.Compare(aV, bV);
            }
        }
        public ArrayList BuildRecentList(IList visibleLinks)
        {
            ArrayList reallyVisibleLinks = new ArrayList();
            reallyVisibleLinks.AddRange(visibleLinks);
            // The sort works on a copy, so the caller's list keeps its order.
            reallyVisibleLinks.Sort(new MyRecentLinkComparer(visibleLinks, false));
            return reallyVisibleLinks;
        }
        public ArrayList BuildVisibleLinksList(IList visibleLinks)
        {
            ArrayList reallyVisibleLinks = new ArrayList();
            ArrayList recentLinks = BuildRecentList(visibleLinks);
            int mrvCount = GetMostRecentItemCount(visibleLinks, recentLinks);
            // -1 means every link qualifies, so the full list comes back in its original order.
            if (mrvCount == -1)
            {
                reallyVisibleLinks.AddRange(visibleLinks);
                return reallyVisibleLinks;
            }
            for (int i = 0; i < mrvCount; i++)
            {
                reallyVisibleLinks.Add(recentLinks[i]);
            }
            // The kept links come from the front of the recent order. Sorting by their index in
            // visibleLinks puts them back in menu order.
            reallyVisibleLinks.Sort(new MyRecentLinkComparer(visibleLinks, true));
            return reallyVisibleLinks;
        }
        protected int GetMostRecentItemCount(IList visibleLinks, IList recentList)
        {
            int min = int.MaxValue;
            int max = 0;
            for (int i = 0; i < visibleLinks.Count; i++)
            {
                BarItemLink link = visibleLinks[i] as BarItemLink;
                if (link.ClickCount < min) min = link.ClickCount;
                if (link.ClickCount > max) max = link.ClickCount;
            }
            // The threshold lies MostRecentItemsPercent of the way down from max toward min. With
            // min 0, max 10 and 40 percent: nn = 0 + 10 * 60 / 100 = 6.
            int nn = min + (max - min) * (100 - Manager.MostRecentItemsPercent) / 100;
            int result = -1;
            // The scan runs from the least recent end to the last link with at least nn clicks.
            // Every link before it in recent order is kept too, whatever its count.
            for (int i = recentList.Count - 1; i >= 0; i--)
            {
                if ((recentList[i] as BarItemLink).ClickCount >= nn)
                {
                    result = i;
                    break;
                }
            }
            result++;
            // Keeping every link returns -1, which also covers an empty list. When no link reaches
            // nn, one link is still kept.
            if (result == recentList.Count) return -1;
            if (result == 0) return 1;
            return result;
        }
        public virtual void ClearRecentItems()
        {
            for (int n = 0; n < Manager.Items.Count; n++)
            {
                BarSubItem item = Manager.Items[n] as BarSubItem;
                if (item != null)
                {
                    item.ItemLinks.ResetRecentIndexes();
                    item.ItemLinks.ClearRecentIndexes();
                }
            }
        }
        public virtual void UpdateRecentItems()
        {
            for (int k = 0; k < Manager.Items.Count; k++)
            {
                BarSubItem item = Manager.Items[k] as BarSubItem;
                if (item != null)
                {
                    int i = 0;
                    // Links are passed from last to first. Then, for each i from 0 upward, the
                    // links whose RecentIndex equals i are updated, so they are handled in
                    // ascending recent order before UpdateRecentIndexes.
                    for (i = item.ItemLinks.Count - 1; i >= 0; i--)
                    {
                        item.ItemLinks.UpdateMostRecentlyUsed(item.ItemLinks[i], false);
                    }
                    for (i = 0; i < item.ItemLinks.Count; i++)
                    {
                        for (int n = 0; n < item.ItemLinks.Count; n++)
                        {
                            BarItemLink link1 = item.ItemLinks[n];
                            if (link1.RecentIndex == i)
                            {
                                item.ItemLinks.UpdateRecentIndex(link1, i, false, false);
                            }
                        }
                    }
                    item.ItemLinks.UpdateRecentIndexes();
                }
            }
        }
    }
    #endregion
}
