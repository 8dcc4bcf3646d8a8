using System.Collections.Generic;

namespace Beldero.Utils
{
	//===============================

	// determines if any value was changed since last Update(), i.e.
	//
	//   var l = new ChangeListener<int>(() => { Debug.Log("Changed"); });
	//   int value = 0;
	//
	//   l.Update( value); // on_change gets called, since l was not yet initialized
	//   l.Update( value); // not changed
	//   value = 1;
	//   l.Update( value); // on_change gets called
	//
	// alternatively
	//
	//   var l = new ChangeListener<int>(() => { Debug.Log("Changed"); }, value); // on_change will NOT be called, since l is pre-initialized
	//
	public class ChangeListener<T>
	{
		//===============================

		public  T saved;
		private System.Action on_change = null;

		public  bool initialized = false;
		public  bool changed = false; // was changed during last Update()

		//===============================

		public ChangeListener(System.Action on_change)
		{
			this.on_change = on_change;
		}

		public ChangeListener(System.Action on_change, T init)
		{
			this.on_change = on_change;

			saved = init;
			initialized = true;
		}

		//===============================

		public void Update(T new_value)
		{
			// Reset on every call. The first call on an uninitialized listener runs on_change but
			// leaves changed false.
			changed = false;

			if (initialized)
			{
				// Uses the default comparer, so types without their own Equals compare by
				// reference. Two nulls count as equal.
				if (EqualityComparer<T>.Default.Equals(new_value, saved)) return;

				changed = true;
				// Runs before saved is updated, so the callback still sees the old value here.
				on_change();
				saved = new_value;
			}
			else
			{
				saved = new_value;
				on_change();
				initialized = true;
			}
		}
		//===============================
	}
	//===============================
}
