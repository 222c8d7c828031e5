/*
 * Mirrors a WPF control's dependency property values into a dictionary that dynamic code can read
 * and write by member name, and raises PropertyChanged with an empty name after each change.
 * RegisterControl finds the public static DependencyProperty fields declared on the control's
 * runtime type and subscribes to each one. It then stores the control and runs the
 * ControlRegistered, CopyFrom, InitializeUI and OnChanged steps in that order. The generic
 * subclass runs Validate before each notification and updates IsValid, InvalidReason and
 * InvalidVisibility. Parent and Children link instances into a tree, and the subclass's CopyFrom
 * passes matching initial state down that tree.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;
using System.Dynamic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using CoveUtil.WeakEvents;

namespace App.Validation2
{
    internal abstract class DynamicLogic : DynamicObject, INotifyPropertyChanged
    {
        private System.Windows.Controls.Control control;
        /// <summary>
        /// Keys are always stored lowercased, so "Text" and "text" name the same entry.
        /// </summary>
        private Dictionary<string, object> values;
        private DynamicLogic parentLogic;
        /// <summary>
        /// This list is changed only by the Parent setter, which keeps it consistent with each
        /// child's parentLogic.
        /// </summary>
        private List<DynamicLogic> childLogics;

        protected DynamicLogic()
        {
            this.control = null;
            this.values = new Dictionary<string, object>();
            this.childLogics = new List<DynamicLogic>();
        }

        public System.Windows.Controls.Control Control
        {
            get { return this.control; }
        }

        private void TransferValueToLogic(System.Windows.Controls.Control ctrl, DependencyProperty prop)
        {
            this.SetValue(prop.Name, ctrl.GetValue(prop));
        }

        public void RegisterControl(System.Windows.Controls.Control ctrl, DynamicLogic logic)
        {
            if (ctrl == null)
            {
                throw (new ArgumentNullException());
            }
            // DeclaredOnly skips fields inherited from base control classes, so only properties
            // declared on the runtime type itself are watched.
            var fields = ctrl.GetType().GetFields(System.Reflection.BindingFlags.Public |
                                                      System.Reflection.BindingFlags.Static |
                                                      System.Reflection.BindingFlags.DeclaredOnly);
            foreach (var field in fields)
            {
                if (field.FieldType.Equals(typeof(System.Windows.DependencyProperty)))
                {
                    var dps = (DependencyProperty)field.GetValue(null);
                    // Each watched property seeds its current value through SetValue, so
                    // registration raises one change notification per property. This happens
                    // before control is assigned, so Control is still unset during those
                    // notifications.
                    this.WatchDependencyProperty(ctrl, dps);
                }
            }

            this.control = ctrl;
            this.ControlRegistered();

            // Copying after the seeding lets the supplied logic overwrite matching keys. For
            // example, a source entry "text" = "abc" replaces the value just read from the
            // control's Text property, in the dictionary only.
            if (logic != null)
            {
                this.CopyFrom(logic);
            }

            this.InitializeUI();
            this.OnChanged();
        }

        protected virtual void ControlRegistered()
        {
        }

        protected void WatchDependencyProperty(System.Windows.Controls.Control ctrl, DependencyProperty dps)
        {
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(dps, ctrl.GetType());
            // FromProperty can return null for a property that does not apply to this control
            // type, and attached properties are skipped as well.
            if (descriptor != null && !descriptor.IsAttached)
            {
                // The handler captures this logic and the control, and the descriptor holds it until
                // it is removed, so it is removed while the control is unloaded and added again
                // when the control loads.
                EventHandler handler = (sender, e) =>
            {
                this.TransferValueToLogic(ctrl, dps);
            };
                descriptor.AddValueChanged(ctrl, handler);
                ctrl.Unloaded += (sender, e) => descriptor.RemoveValueChanged(ctrl, handler);
                ctrl.Loaded += (sender, e) =>
                {
                    // Removing first keeps a single subscription when Loaded fires without an
                    // Unloaded before it, such as the first load.
                    descriptor.RemoveValueChanged(ctrl, handler);
                    descriptor.AddValueChanged(ctrl, handler);
                };
                this.SetValue(dps.Name, ctrl.GetValue(dps));
            }
        }

        protected virtual void InitializeUI()
        {
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A missing member never throws, because the method always returns true. A value type
            // gets its default, so a missing int-typed member yields 0, and a reference type gets
            // null.
            if (!this.values.TryGetValue(binder.Name.ToLowerInvariant(), out result))
            {
                if (binder.ReturnType.IsValueType)
                {
                    result = Activator.CreateInstance(binder.ReturnType);
                }
                else
                {
                    result = null;
                }
            }

            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Each dynamic assignment triggers OnChanged, which in the validated subclass also
            // runs validation.
            this.values[binder.Name.ToLowerInvariant()] = value;
            this.OnChanged();
            return true;
        }

        public T0 GetValue<T0>(string Name)
        {
            T0 result;
            object value = null;
            if (this.values.TryGetValue(Name.ToLowerInvariant(), out value))
            {
                // A stored value of another type is not converted, so a boxed int read as long
                // returns 0. A stored null also fails the is test and returns default.
                if (value is T0)
                {
                    result = (T0)Conversions.ToGenericParameter<T0>(value);
                }
                else
                {
                    result = default(T0);
                }
            }
            else
            {
                result = default(T0);
            }
            return result;
        }

        public void SetValue<T0>(string Name, T0 Value)
        {
            this.values[Name.ToLowerInvariant()] = Value;
            this.OnChanged();
        }

        /// <summary>
        /// Returns true only when the key was new. An existing value is left unchanged and no
        /// notification is raised.
        /// </summary>
        public bool AddIfAbsent<T0>(string Name, T0 Value)
        {
            if (!this.values.ContainsKey(Name.ToLowerInvariant()))
            {
                this.values[Name.ToLowerInvariant()] = Value;
                this.OnChanged();
				return true;
            }
			return false;
        }

        public virtual void CopyFrom(DynamicLogic logic)
        {
            // Keys from the source overwrite matching keys here, and keys that exist only on this
            // instance are kept. With a null or self source, only LogicApplied runs and no change
            // is raised.
            if(logic != null && logic != this)
            {
                // apply data
                foreach (var dataKVP in logic.values)
                {
                    this.values[dataKVP.Key] = dataKVP.Value;
                }

                // finish applying logic
                this.LogicApplied();
                this.OnChanged();
            }
            else
            {
                this.LogicApplied();
            }
        }

        protected virtual void LogicApplied()
        {
        }

        public DynamicLogic Parent
        {
            get
            {
                return this.parentLogic;
            }
            set
            {
                // Returning early on the same parent stops the child from being added to that
                // parent's list a second time.
                if (this.parentLogic == value)
                {
                    return;
                }
                if (this.parentLogic != null)
                {
                    this.parentLogic.childLogics.Remove(this);
                }
                this.parentLogic = value;
                // Moves the child from the old parent's list to the new one; null detaches it.
                if (value != null)
                {
                    value.childLogics.Add(this);
                }
            }
        }

        public IEnumerable<DynamicLogic> Children
        {
            get
            {
                // Returns the live list, so changing a child's Parent while enumerating this list
                // invalidates the enumerator.
                return this.childLogics;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnChanged()
        {
            if (this.PropertyChanged != null)
            {
                // An empty property name tells WPF bindings that every property may have changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(""));
            }
        }
    }

    /// <summary>
    /// T0 is the control type the logic is registered with, and T1 is the initial-state type stored
    /// under the InitialState key.
    /// </summary>
    internal abstract class ValidatedControlLogic<T0, T1> : DynamicLogic
        where T0 : Control
        where T1 : new()
    {
        /// <summary>
        /// Static fields of a generic class are shared per closed type, so completion handlers
        /// receive events from every instance with the same T0 and T1.
        /// </summary>
        private static readonly FastSmartWeakEvent<EventHandler<EventArgs>> validationCompleteHandlers = new FastSmartWeakEvent<EventHandler<EventArgs>>();
        private static readonly string initialStateKey = "InitialState";

        private FastSmartWeakEvent<EventHandler<ValidateEventArgs>> validateHandlers;
        private bool isValid;
        private string invalidReason;
        private System.Windows.Visibility invalidVisibility;

        public ValidatedControlLogic()
        {
            this.validateHandlers = new FastSmartWeakEvent<EventHandler<ValidateEventArgs>>();
            this.invalidVisibility = System.Windows.Visibility.Collapsed;
        }

        public T0 Control
        {
            get
            {
                // Before RegisterControl this returns null. A registered control that is not a T0
                // makes the cast throw.
                return (T0)base.Control;
            }
        }

        public event EventHandler<ValidateEventArgs> ValidateWeak
        {
            add { this.validateHandlers.Add(value); }
            remove { this.validateHandlers.Remove(value); }
        }

        void RaiseValidate(object sender, ValidateEventArgs a)
        {
            this.validateHandlers.Raise(sender, a);
        }

        public static event EventHandler<EventArgs> Validate_CompleteWeak
        {
            add { validationCompleteHandlers.Add(value); }
            remove { validationCompleteHandlers.Remove(value); }
        }

        static void RaiseValidate_Complete(object sender, EventArgs a)
        {
            validationCompleteHandlers.Raise(sender, a);
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }

        public string InvalidReason
        {
            get
            {
                return this.invalidReason;
            }
        }

        public System.Windows.Visibility InvalidVisibility
        {
            get
            {
                return this.invalidVisibility;
            }
        }

        protected override void OnChanged()
        {
            // Validation runs first so that listeners notified afterwards read the updated IsValid
            // state. When the state changes, PropertyChanged fires twice: once inside Validate and
            // once here.
            this.Validate();
            base.OnChanged();
        }

        public void Validate()
        {
            // A single args object is shared by every Validate handler, which reports through its
            // Result. Control can be null here when validation runs from the InitialState
            // constructor, before any registration.
            ValidateEventArgs a = new ValidateEventArgs(this.Control, this);
            this.RaiseValidate(this, a);
            if (a.Result.IsValid == false)
            {
                // Null and empty reasons compare equal. Invalid "Required" followed by invalid
                // "Required" changes nothing, while a later "Too long" updates the reason and
                // raises completion.
                if (IsValid || !String.Equals(invalidReason ?? String.Empty, a.Result.InvalidReason ?? String.Empty))
                {
                    this.invalidVisibility = System.Windows.Visibility.Visible;
                    this.invalidReason = a.Result.InvalidReason;
                    this.isValid = false;
                    // Calling the base method directly avoids the override, which would call
                    // Validate again and recurse.
                    base.OnChanged();
                    RaiseValidate_Complete(this, new EventArgs());
                }
            }
            else
            {
                // isValid starts false, so the first valid result flips it to true and raises
                // completion, even though the logic was never marked invalid.
                if (IsValid == false)
                {
                    this.invalidVisibility = System.Windows.Visibility.Collapsed;
                    this.invalidReason = null;
                    this.isValid = true;
                    base.OnChanged();
                    RaiseValidate_Complete(this, new EventArgs());
                }
            }
        }

        protected void ApplyInitialState(DynamicLogic a)
        {
            // Pass the part of this initial state whose type matches
            // the child's InitialState property on to the child.
            if (this.InitialState != null)
            {
                var InitialStateProp = a.GetType().GetProperty(initialStateKey, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (InitialStateProp != null)
                {
                    var observablePropType = typeof(T1);
                    // SingleOrDefault throws if T1 has more than one property of the child's
                    // InitialState type. For example, if T1 has an Address property of that type,
                    // the child receives this state's Address value.
                    var stateProp = observablePropType.GetProperties().SingleOrDefault(k => k.PropertyType.Equals(InitialStateProp.PropertyType));
                    if (stateProp != null)
                    {
                        // The child's own InitialState getter reads the same lowercased key, so
                        // the value set here is what it returns.
                        a.SetValue<object>(initialStateKey, stateProp.GetValue(this.InitialState));
                    }
                }
            }
        }

        public T1 InitialState
        {
            get
            {
                return this.GetValue<T1>(initialStateKey);
            }
            private set
            {
                this.SetValue<T1>(initialStateKey, value);
            }
        }

        public override void CopyFrom(DynamicLogic logic)
        {
            // apply the base logic rules.
            base.CopyFrom(logic);
            // Go through each child and try and apply InitialState to each.
            foreach (var child in this.Children)
            {
                // Runs after base.CopyFrom, so children receive the initial state that was just
                // copied in.
                this.ApplyInitialState(child);
            }
        }

        public ValidatedControlLogic(T1 InitialState)
            : this()
        {
            // The private setter goes through SetValue, so construction already triggers OnChanged
            // and one validation pass.
            this.InitialState = InitialState;
        }

        public sealed class ValidateEventArgs : EventArgs
        {
            private readonly T0 uiControl;
            private readonly ValidatedControlLogic<T0, T1> logic;
            private readonly ValidationResult result;

            public ValidateEventArgs(T0 UIControl, ValidatedControlLogic<T0, T1> Logic)
            {
                this.uiControl = UIControl;
                this.logic = Logic;
                this.result = new ValidationResult();
            }

            public T0 UIControl
            {
                get { return this.uiControl; }
            }
            public ValidatedControlLogic<T0, T1> Logic
            {
                get { return this.logic; }
            }
            public ValidationResult Result
            {
                get { return this.result; }
            }
        }
    }
}
