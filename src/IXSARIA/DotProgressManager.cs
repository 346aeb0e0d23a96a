/*
 * Keeps the list of progress dots and tracks which one is selected; changing the section
 * highlights only the dot at the new index and raises SectionChanged with that index. The
 * constructor sets the static Instance, so it refers to the last manager created.
 */
namespace IXSARIA
{
    using Framework;
    using System.Collections.Generic;
    using UnityEngine;

    public class DotProgressManager : MonoBehaviour
    {
        public event IntEventHandler SectionChanged;

        private static DotProgressManager instance;

        /// <summary>
        /// -1 means no selection, so the first ChangeSection with any index from 0 up always acts.
        /// </summary>
        private int index = -1;

        private List<DotProgress> dotList = new List<DotProgress>();

        public DotProgressManager()
        {
            instance = this;
        }

        public static DotProgressManager Instance
        {
            get
            {
                return instance;
            }
        }

        public void AddToList(DotProgress dot)
        {
            this.dotList.Add(dot);
        }

        public void ChangeStateFromClick(int index)
        {
            this.ChangeSection(index);
        }

        public void ChangeSection(int newState)
        {
            // Repeating the current index does nothing and raises no event. An index outside the
            // list deselects every dot but is still stored and reported.
            if (newState != index)
            {
                index = newState;

                for (int i=0; i<this.dotList.Count; i++)
                {
                    if (i == index)
                    {
                        this.dotList[i].ManageSelection(true);
                    }
                    else
                    {
                        this.dotList[i].ManageSelection(false);
                    }
                }

                // Notify the view
                if (this.SectionChanged != null)
                {
                    this.SectionChanged(this, index);
                }
            }
        }

        public void ClearList()
        {
            // The selection goes with the list, so the first ChangeSection on the refilled list
            // selects its dot and notifies, whatever index was selected before.
            this.dotList = new List<DotProgress>();
            index = -1;
        }
    }
}
