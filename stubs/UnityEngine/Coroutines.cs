// Stand-in for Unity's coroutine types: Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame;
		bool done;
		Coroutine waiter;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, method = method, root = routine };
			c.stack.Push(routine);
			running.Add(c);
			c.Resume();
			return c;
		}
		// Runs the body up to its next yield; a yielded IEnumerator (CustomYieldInstruction too) runs nested.
		void Resume() {
			while (!done) {
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); Stop(); return; }
				if (done) return;
				if (!more) {
					stack.Pop();
					if (stack.Count > 0) continue;
					Stop();
					if (waiter != null && waiter.wait == this && !waiter.done) waiter.Resume();
					return;
				}
				if (e.Current is IEnumerator n) { stack.Push(n); continue; }
				wait = e.Current;
				frame = Time.frameCount;
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				if (wait is Coroutine c) c.waiter = this;
				return;
			}
		}
		internal void Stop() { done = true; }
		bool Ready() {
			if (wait is Coroutine c) return c.done;
			if (Time.frameCount == frame) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			// Any other yielded value, WaitForFixedUpdate included, resumes on the first tick of a
			// later frame, whereas Unity resumes WaitForFixedUpdate after the next physics step.
			return !(wait is AsyncOperation a) || a.isDone;
		}
		internal static void Tick(bool endOfFrame) {
			foreach (var c in running.ToList()) {
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.Stop();
				else if (!endOfFrame && c.Ready()) c.Resume(); // no yield instruction here waits for the end of the frame
			}
			running.RemoveAll(c => c.done);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		float seconds, until = -1;
		public WaitForSecondsRealtime(float time) { seconds = time; }
		public override bool keepWaiting {
			get {
				if (until < 0) until = Time.realtimeSinceStartup + seconds;
				if (Time.realtimeSinceStartup < until) return true;
				until = -1;
				return false;
			}
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction {
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction {
		internal bool isDone { get; set; }
		public float progress { get; internal set; }
	}
}
