// Stand-in for the Unity engine: coroutines and their yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits on unscaled time, so it ends while timeScale is 0.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>
    /// Runs to its first yield when started; resumes in the coroutine pass of a later frame, or at
    /// once when a nested coroutine it waits for finishes.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int readyFrame;
        double until;
        bool realtime;
        Coroutine child, waiter;

        internal bool Ready() => child == null && Time.frameCount >= readyFrame
            && (realtime ? Time.unscaledNow : Time.now) >= until - 1e-6;

        internal void Step()
        {
            if (done) return;
            if (owner.destroyed || !owner.go.activeH) { Stop(); return; }
            bool more;
            try { more = routine.MoveNext(); }
            catch { Stop(); throw; }
            if (!more)
            {
                Stop();
                var w = waiter;
                waiter = null;
                if (w != null) { w.child = null; w.Step(); }
                return;
            }
            readyFrame = Time.frameCount + 1;
            until = double.MinValue;
            realtime = false;
            switch (routine.Current)
            {
                case WaitForSeconds s: until = Time.now + s.seconds; break;
                case WaitForSecondsRealtime r: realtime = true; until = Time.unscaledNow + r.seconds; break;
                case Coroutine c when !c.done: child = c; c.waiter = this; break;
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }
}
