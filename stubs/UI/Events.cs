// Stand-in for UnityEngine.Events: UnityEvent<T0> and UnityAction<T0>; listeners are kept in the order added, and nothing here raises the event.
using System;
using System.Collections.Generic;
namespace UnityEngine.Events {
	public delegate void UnityAction<T0>(T0 arg0);
	[Serializable] public class UnityEvent<T0> {
		[NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
	}
}
