/*
 * Animates numeric properties of Windows Forms controls, located by name through reflection, and
 * keeps any one control property driven by a single animation at a time. Each PropertyBinding
 * registers itself in the static BindingRegistry on construction and unregisters on Dispose. The
 * registry groups owners by control and by case-insensitive property name, and keeps a value for
 * each property. PropertyAnimation.Begin marks itself active and deactivates other active owners
 * of the same property. A Windows Forms timer then interpolates linearly from the current value to
 * the target until the duration elapses. Deactivate, whether triggered by completion, a competing
 * animation or disposal, stops the timer and raises Changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using App.Licensing2;

namespace App.Binding
{
	internal abstract class PropertyBinding : IDisposable
	{
		private Control targetControl;

		private string propertyName;

		private bool isActive;

		private bool disposed;
		public bool IsActive => isActive;

		public string PropertyName => propertyName;

		public Control TargetControl => targetControl;


		protected void SetActive(bool value)
		{
			isActive = value;
		}


		protected PropertyInfo property;

        public abstract void Deactivate();

        public delegate void ChangedHandler(PropertyBinding sender);
		public event ChangedHandler Changed;

		/// <summary>
		/// Register throws ArgumentException for a property the control lacks, so such a binding
		/// never finishes constructing and the reflection lookup below is not reached.
		/// </summary>
		public PropertyBinding(Control target, string name)
		{
			disposed = false;

			targetControl = target;
			propertyName = name;

			BindingRegistry.Register(this, target, name);

			property = ControlPropertyHelper.FindProperty(target, name);
		}

		protected void OnChanged()
		{
			var handler = this.Changed;
			if (handler != null)
			{
				handler(this);
			}
		}

		/// <summary>
		/// Keeps one active owner per control property: every other owner still active is told to
		/// Deactivate, which for an animation stops it where it is.
		/// </summary>
		protected void DeactivateOthers()
		{
			IEnumerable<PropertyBinding> owners = BindingRegistry.GetOwners(this.TargetControl, this.PropertyName);
			var enumerator = owners.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					var owner = enumerator.Current;
					if (owner != this && owner.IsActive)
					{
						owner.Deactivate();
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		/// <summary>
		/// After the first call, repeated calls do nothing; the registry entry is removed only on
		/// the disposing path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					BindingRegistry.Unregister(this, this.TargetControl, this.PropertyName);
				}
			}

			disposed = true;
		}

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

	/// <summary>
	/// The static map holds strong references to each registered control and owner until the last
	/// owner of that control unregisters.
	/// </summary>
	internal sealed class BindingRegistry
	{
		private static Dictionary<Control, List<Registration>> registrations;

		static BindingRegistry()
		{
			registrations = new Dictionary<Control, List<Registration>>();
		}

		/// <summary>
		/// Throws InvalidOperationException when the same owner registers twice for one property.
		/// The stored value is the property's value at the first registration for that control and
		/// name; later owners reuse that Registration unchanged.
		/// </summary>
		public static void Register(PropertyBinding owner, Control control, string name)
		{
			var hasProperty = ControlPropertyHelper.HasProperty(control, name);

			if (!hasProperty)
			{
                throw new ArgumentException("Invalid property name.");
            }

			object value = ControlPropertyHelper.GetPropertyValue(control, name);

			List<Registration> list = GetRegistrations(control);
			if ((list == null))
			{
				list = new List<Registration>(2);
				registrations.Add(control, list);
			}

			Registration registration = FindRegistration(name, list);
			if ((registration == null))
			{
				registration = new Registration(control, name, value);
				list.Add(registration);
			}

			if (registration.owners.Contains(owner))
			{
                throw new InvalidOperationException("Cannot register. Owner already is registered for this porperty on this control.");
            }

			registration.owners.Add(owner);
		}

		/// <summary>
		/// Empty levels are removed as it goes: the last owner removes the Registration, and the
		/// last Registration removes the control's entry, so lookups return null again. An owner
		/// not in the list is ignored once the property itself is registered.
		/// </summary>
		public static void Unregister(PropertyBinding owner, Control control, string name)
		{
			List<Registration> list = GetRegistrations(control);
			if ((list == null))
			{
                throw new InvalidOperationException("Cannot unregister. No properties are registered on this control.");
            }

			Registration registration = FindRegistration(name, list);
			if ((registration == null))
			{
                throw new InvalidOperationException("Cannot unregister. This property was never registered on this control.");
            }

			registration.owners.Remove(owner);
			if (registration.owners.Count == 0)
			{
				list.Remove(registration);
			}

			if (list.Count == 0)
			{
				registrations.Remove(control);
			}
		}

		/// <summary>
		/// Never returns null: a read-only view over the live owner list, or an empty one when
		/// nothing is registered.
		/// </summary>
		public static IList<PropertyBinding> GetOwners(Control control, string name)
		{
			IList<PropertyBinding> result;

			Registration registration = FindRegistration(control, name);
			if (registration != null)
			{
				result = registration.owners.AsReadOnly();
			}
			else
			{
				result = new List<PropertyBinding>(0).AsReadOnly();
			}

			return result;
		}

		/// <summary>
		/// Does nothing when no registration exists for control and name.
		/// </summary>
		public static void SetRegisteredValue(Control control, string name, object value)
		{
			Registration registration = FindRegistration(control, name);
			if (registration != null)
			{
				registration.value = value;
			}
		}

		private static Registration FindRegistration(Control control, string name)
		{
			Registration result;

			var list = GetRegistrations(control);
			if (list != null)
			{
				result = FindRegistration(name, list);
			}
			else
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Names match ordinally, ignoring case, so "Opacity" and "opacity" share one Registration.
		/// </summary>
		private static Registration FindRegistration(string name, List<Registration> list)
		{
			foreach (Registration registration in list)
			{
				if (string.Equals(registration.propertyName, name, StringComparison.OrdinalIgnoreCase))
				{
					return registration;
				}
			}

			return null;
		}

		private static List<Registration> GetRegistrations(Control control)
		{
			List<Registration> result;

			List<Registration> list = null;
			if (registrations.TryGetValue(control, out list))
			{
				result = list;
			}
			else
			{
				result = null;
			}

			return result;
		}

		private sealed class Registration
		{
			public List<PropertyBinding> owners;

			public Control control;

			public string propertyName;

			public object value;

			public Registration(Control control, string propertyName, object value)
			{
				owners = new List<PropertyBinding>();

				this.control = control;
				this.propertyName = propertyName;
				this.value = value;
			}
		}
	}

	/// <summary>
	/// Tweens one numeric property from its value at Begin to endValue over duration.
	/// </summary>
	internal sealed class PropertyAnimation : PropertyBinding
	{
		private double endValue;

		private TimeSpan duration;

        [field: AccessedThroughProperty("AnimationTimer")]
        private Timer animationTimer;
        private Stopwatch stopwatch;


		private double startValue;

		private bool disposed;

		public PropertyAnimation(Control target, string name, double value, TimeSpan time) : base(target, name)
		{
			endValue = value;
			duration = time;

			// Assigning through the property attaches AnimationTimer_Tick; ticks are requested
			// every 10 ms.
			AnimationTimer = new Timer();
			this.AnimationTimer.Interval = 10;
		}

		/// <summary>
		/// The base call unregisters first; then Deactivate stops the timer and raises Changed if
		/// the animation was running, and the timer is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposed)
			{
				disposed = true;
				if (disposing)
				{
					Deactivate();

					this.AnimationTimer.Dispose();
                }
			}
		}

        private Timer AnimationTimer
        {
            get
            {
                return this.animationTimer;
            }
            // Swapping timers moves the Tick handler from the old timer to the new one. Removal
            // works because a new delegate to the same method and target compares equal.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.AnimationTimer_Tick);
                if (this.animationTimer != null)
                {
                    this.animationTimer.Tick -= handler;
                }
                this.animationTimer = value;
                if (this.animationTimer != null)
                {
                    this.animationTimer.Tick += handler;
                }
            }
        }

		/// <summary>
		/// Constructs, registers and begins in one call; the registration stays until the caller
		/// disposes the returned animation.
		/// </summary>
		public static PropertyAnimation Start(Control target, string name, double value, TimeSpan time)
		{
			var animation = new PropertyAnimation(target, name, value, time);
			animation.Begin();

			return animation;
		}

		/// <summary>
		/// Calling Begin while already active does nothing, so a running animation is not
		/// restarted. SetActive comes before DeactivateOthers so that this animation is skipped
		/// there while the others are stopped.
		/// </summary>
		public void Begin()
		{
			if (!IsActive)
			{
				SetActive(true);
				DeactivateOthers();

				this.AnimationTimer.Start();

				// The start value is read after competing animations stop, so it is wherever they
				// left the property. Tick is raised through the message loop, so when Begin runs
				// on the UI thread no tick sees these fields unset.
				startValue = Conversions.ToDouble(property.GetValue(TargetControl, null));
				stopwatch = Stopwatch.StartNew();
			}
		}

		/// <summary>
		/// Does nothing when inactive, so Changed is raised at most once per run even if
		/// completion, a competitor and Dispose all call this.
		/// </summary>
		public override void Deactivate()
		{
			if (IsActive)
			{
				this.AnimationTimer.Stop();
				stopwatch.Stop();

				SetActive(false);
				OnChanged();
			}
		}

        private void AnimationTimer_Tick(object sender, EventArgs e)
		{
			var elapsed = stopwatch.Elapsed;
			// With duration 500 ms and 250 ms elapsed, progress is 0.5, so going from 0 to 100 the
			// property gets 50. A zero duration yields infinity or NaN; both fail the test below,
			// so the animation ends on its first tick.
			var progress = elapsed.Ticks / (double)duration.Ticks;

			if (progress < 1.0)
			{
				var current = (endValue - startValue) * progress + startValue;
				// Convert.ChangeType targets the property's own type; for an int property, 50.5
				// becomes 50 because the conversion rounds half to even.
				property.SetValue(TargetControl, Convert.ChangeType(current, property.PropertyType), null);

				// Update forces any pending repaint now so each step is visible.
				TargetControl.Update();
			}
			else
			{
				// On completion the exact end value is recorded in the registry and set, so
				// rounding in earlier steps cannot leave the property short of the target.
				BindingRegistry.SetRegisteredValue(TargetControl, PropertyName, endValue);
				property.SetValue(TargetControl, Convert.ChangeType(endValue, property.PropertyType), null);

				Deactivate();
			}
		}
	}

}
