/*
 * Holds a list of TimerEvent objects and ticks each one when its owner calls Update. It is a plain
 * class, so nothing calls Update or Start on its own. Events are added by callback or by instance,
 * and each added event gets a back-reference to this timer. Adding by callback reuses any event
 * already queued for that callback.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Garvibex
{
    public class Timer
    {
        private List<TimerEvent> eventList = new List<TimerEvent>();

        public Timer()
        {
        }


        private void Start()
        {

        }


        public void Update()
        {
            // Iterating backwards with the count check means events removed during a tick cause
            // neither skipped entries nor an index past the end.
            for(int i=eventList.Count-1; i>=0; --i)
            {
                if (i >= eventList.Count)
                    continue;
                TimerEvent evt = eventList[i];
                evt.UpdateTick();
            }
        }

        public void AddTimerEvent(float time, TimerCallback callback)
        {
            TimerEvent findevt = FindEvent(callback);

            // Re-adding a callback that is already queued restarts it with the new time instead of
            // queuing a second event.
            if (findevt != null)
            {
                findevt.RemainTime = time;
                return;
            }
            TimerEvent evt = new TimerEvent(time, callback);
            eventList.Add(evt);
            evt.Timer = this;
        }

        public void AddTimerEvent(TimerEvent timerEvent)
        {
            TimerEvent findevt = FindEvent(timerEvent);

            // An instance already in the list is left as it is, and only a log message is written.
            if (findevt != null)
            {
                PelviRio.GameDebug.Log("Timer Still Alive");
                return;
            }

            eventList.Add(timerEvent);
            timerEvent.Timer = this;
        }

        public void RemoveTimerEvent(TimerCallback callback)
        {
            TimerEvent findevt = FindEvent(callback);

            if (findevt != null)
                eventList.Remove(findevt);
        }

        public void RemoveTimerEvent(TimerEvent timerEvent)
        {
            eventList.Remove(timerEvent);
        }

        public void RemoveAllTimerEvent()
        {
            eventList.Clear();
        }

        public bool IsTimerEventExist(TimerCallback callback)
        {
            TimerEvent findevt = FindEvent(callback);
            return findevt != null;
        }

        TimerEvent FindEvent(TimerCallback callback)
        {
            TimerEvent findevt = null;
            for (int i = 0; i < eventList.Count; ++i)
            {
                // This is delegate equality: the same method on the same target matches, so a
                // newly created closure will not find an earlier one.
                if (eventList[i].Callback == callback)
                {
                    findevt = eventList[i];
                    break;
                }
            }

            return findevt;
        }


        TimerEvent FindEvent(TimerEvent timerEvent)
        {
            TimerEvent findevt = null;
            for (int i = 0; i < eventList.Count; ++i)
            {
                if (eventList[i] == timerEvent)
                {
                    findevt = eventList[i];
                    break;
                }
            }

            return findevt;
        }
    }
}
