/*
 * Typed event channels. Each ASignal variant keeps one multicast delegate that listeners join and
 * leave, and Dispatch passes zero to three arguments to every listener. Dispatch does nothing when
 * no listener is attached. ABaseSignal supplies a Hash equal to the runtime type name, computed on
 * first read and cached.
 */
using System;

namespace QuaviTro
{
	public abstract class ABaseSignal : ISignal
	{
		protected string _hash;
		
		protected ABaseSignal()
		{
			
		}
		
		public string Hash
		{
			get
			{
				if (string.IsNullOrEmpty(_hash))
				{
					// Read from the concrete type, so GameStartSignal yields
					// QuaviTro.GameStartSignal.
					_hash = GetType().ToString();
				}
				
				return _hash;
			}
		}
	}

	public abstract class ASignal : ABaseSignal
	{
		private Action callback;

		public void
		AddListener(Action handler)
		{
			// Adding the same handler twice makes it run twice per dispatch. RemoveListener takes
			// away one occurrence.
			callback += handler;
		}

		public void
		RemoveListener(Action handler)
		{
			callback -= handler;
		}

		public void Dispatch()
		{
			// The null check covers the no-listener case. A listener that throws stops the
			// listeners after it.
			if (callback != null)
			{
				callback();
			}
		}
	}

	public abstract class ASignal<T> : ABaseSignal
	{
		private Action<T> callback;

		public void
		AddListener(Action<T> handler)
		{
			callback += handler;
		}
		
		public void
		RemoveListener(Action<T> handler)
		{
			callback -= handler;
		}

		public void Dispatch(T arg1)
		{
			if (callback != null)
			{
				callback(arg1);
			}
		}
	}

	public abstract class ASignal<T, U> : ABaseSignal
	{
		private Action<T, U> callback;
        
		public void
		AddListener(Action<T, U> handler)
		{
			callback += handler;
		}

		public void
		RemoveListener(Action<T, U> handler)
		{
			callback -= handler;
		}

		public void Dispatch(T arg1, U arg2)
		{
			if (callback != null)
			{
				callback(arg1, arg2);
			}
		}
	}
	
	public abstract class ASignal<T, U, V> : ABaseSignal
	{
		private Action<T, U, V> callback;

		public void
		AddListener(Action<T, U, V> handler)
		{
			callback += handler;
		}

		public void
		RemoveListener(Action<T, U, V> handler)
		{
			callback -= handler;
		}

		public void Dispatch(T arg1, U arg2, V arg3)
		{
			if (callback != null)
			{
				callback(arg1, arg2, arg3);
			}
		}
	}
}
