/*
 * Keeps an undo/redo history of up to ten user actions. The constructor subscribes to the
 * mission's events: recorded actions arrive through UserActionPerformed, and any collection change
 * other than Modify wipes the history. Undo and Redo replay stored states through
 * MainView.Mission, not the mission passed in.
 */
using System.Collections.Generic;

namespace torsaFen.MissionStorage
{
    public class MissionActionsTracker
    {
        private List<UserAction> userActions = new List<UserAction>();
        private const int MAX_UNDO_HISTORY_COUNT = 10;

        /// <summary>
        /// Number of actions currently applied; entries from this index onward can be redone.
        /// </summary>
        private int actionPointer = 0;

        public MissionActionsTracker(Mission _mission)
        {
            _mission.CollectionChanged += (s, e) =>
            {
                if (e.Action == Mission.Action.Modify)
                    return;
                Clear();
            };
            _mission.UserActionPerformed += (s, e) => AddActionLog(e.Action);
        }

        private void Clear()
        {
            userActions.Clear();
            actionPointer = 0;
        }

        public void Undo()
        {
            if (actionPointer == 0)
                return;

            // The pointer moves even when UndoAction skips an out-of-range id, and only
            // MODIFIED_POSITION actions change anything.
            UserAction action = userActions[--actionPointer];
            UndoAction(action);
        }

        public void Redo()
        {
            if (actionPointer == userActions.Count)
                return;

            UserAction action = userActions[actionPointer++];
            RedoAction(action);
        }

        private void UndoAction(UserAction action)
        {
            if(action.waypointID < 0 || action.waypointID >= MainView.Mission.WaypointCount)
                return;

            switch (action.type)
            {
                case USER_ACTION_TYPE.MODIFIED_POSITION:
                    MainView.Mission.ModifyPosition(action.waypointID, action.prevWaypointState.toLatLonAlt(), false, false);
                    break;
            }
        }

        private void RedoAction(UserAction action)
        {
            if(action.waypointID < 0 || action.waypointID >= MainView.Mission.WaypointCount)
                return;

            switch (action.type)
            {
                case USER_ACTION_TYPE.MODIFIED_POSITION:
                    MainView.Mission.ModifyPosition(action.waypointID, action.newWaypointState.toLatLonAlt(), false, false);
                    break;
            }
        }


        private void AddActionLog(UserAction action)
        {
            // A new action drops the redo tail. For example, with the pointer at 7 of 10 entries,
            // entries 7..9 are removed, and adding the new one leaves 8.
            if (actionPointer < userActions.Count)
                userActions.RemoveRange(actionPointer, userActions.Count - actionPointer);

            // At ten entries the oldest is evicted to keep the cap.
            if (userActions.Count >= MAX_UNDO_HISTORY_COUNT)
                userActions.RemoveAt(0);

            userActions.Add(action);
            actionPointer = userActions.Count;
        }
    }
}
