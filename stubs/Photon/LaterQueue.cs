// Stand-in support for the Photon and Vivox stand-ins: work that a network would finish on a later frame.
using System;
using System.Collections.Generic;

namespace StandIn
{
    internal sealed class LaterQueue
    {
        private readonly List<KeyValuePair<int, Action>> items = new List<KeyValuePair<int, Action>>();
        private int ticks;
        private bool inTick;

        // A client call completes at the tick of the next frame; a host call at the next tick.
        public void Add(Action action, bool host = false)
        {
            int due = ticks + (host || inTick ? 1 : 2);
            items.Add(new KeyValuePair<int, Action>(due, action));
        }

        public void Run()
        {
            ticks++;
            inTick = true;
            try
            {
                List<Action> now = new List<Action>();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Key <= ticks)
                    {
                        now.Add(items[i].Value);
                        items.RemoveAt(i);
                        i--;
                    }
                }
                foreach (Action action in now)
                {
                    action();
                }
            }
            finally
            {
                inTick = false;
            }
        }
    }
}
