/*
 * Keeps WFSubParamC controls in a list and manages their view state as a group: SaveViewState
 * returns one state per item in list order, LoadViewState gives state i back to item i, and
 * TrackViewState sets the tracking flag and starts tracking on every item. Because state is
 * matched by position, items must be added in the same order on each request before state is
 * loaded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections;

namespace Framework.workflow.UI
{
    [ToolboxItem(false)]
      [Serializable]
      public class WFSubParamCCollection : System.Collections.CollectionBase, IStateManager
      {
          private bool _marked;

          public bool IsTrackingViewState
          {
              get { return this._marked; }
          }

          public void LoadViewState(object state)
          {
              if (state != null)
              {
                  object[] states = (object[])state;
                  for (int i = 0; i < states.Length; i++)
                      ((IStateManager)this.List[i]).LoadViewState(states[i]);
              }
          }

          public object SaveViewState()
          {
              object[] states = new object[this.List.Count];
              for (int i = 0; i < this.List.Count; i++)
                  states[i] = ((IStateManager)this.List[i]).SaveViewState();
              return states;
          }

          public void TrackViewState()
          {
              this._marked = true;
              for (int i = 0; i < this.List.Count; i++)
                  ((IStateManager)this.List[i]).TrackViewState();
          }
          
        public WFSubParamC this[int index]
        {
            get { return (WFSubParamC)List[index]; }
            set { List[index] = value; }
        }

        public void Add(WFSubParamC aItem)
        {
            List.Add(aItem);
        }

        /// <summary>
        /// Also adds the item to o's Controls, so it joins that control's tree and renders with it.
        /// </summary>
        public void Add(WFSubParamC aItem, System.Web.UI.Control o)
        {
            List.Add(aItem);
            o.Controls.Add(aItem);
        }

        private void Initialize()
        {
            _marked = false;
        }

        /// <summary>
        /// Out-of-range indexes are ignored; with Count 3, Remove(3) and Remove(-1) do nothing.
        /// </summary>
        public void Remove(int index)
        {
            // Check to see if there is a widget at the supplied index. 
            if (index <= Count - 1 && index >= 0)
                List.RemoveAt(index);
        }
    }
}
