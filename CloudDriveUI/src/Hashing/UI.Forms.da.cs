using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Hashing
{
    /// <summary>
    /// A helper type for debugging purposes.
    /// </summary>
    /// <typeparam name="T0">The type of the single item.</typeparam>
    [DebuggerDisplay("Items={Items}")]
    internal sealed class ItemHolder<T0>
    {
        private T0 _Items;
        public T0 Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        public ItemHolder(T0 Items)
        {
            _Items = Items;
        }
        public override string ToString()
        {
            // A null format provider means the current culture formats the value; doubled braces
            // print literal braces, so an item of 5 gives "{ Items = 5 }".
            return string.Format(null, "{{ Items = {0} }}", this._Items);
        }
    }

    /// <summary>
    /// A helper type for debugging purposes.
    /// </summary>
    /// <typeparam name="T0">The type of the Logo parameter.</typeparam>
    /// <typeparam name="T1">The type of the Name parameter.</typeparam>
    /// <typeparam name="T2">The type of the Credentials parameter.</typeparam>
    [DebuggerDisplay("Logo={Logo}, Name={Name}, Credentials={Credentials}")]
    internal sealed class CredentialCard<T0, T1, T2>
    {
        private T0 _Logo;
        public T0 Logo
        {
            get { return _Logo; }
            set { _Logo = value; }
        }

        private T1 _Name;
        public T1 Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private T2 _Credentials;
        public T2 Credentials
        {
            get { return _Credentials; }
            set { _Credentials = value; }
        }

        public CredentialCard(T0 Logo, T1 Name, T2 Credentials)
        {
            _Logo = Logo;
            _Name = Name;
            _Credentials = Credentials;
        }
        public override string ToString()
        {
            // Credentials are put into the text as they are, so this string and the debugger
            // display show whatever the credentials value formats to.
            return string.Format(null, "{{ Logo = {0}, Name = {1}, Credentials = {2} }}", this._Logo, this._Name, this._Credentials);
        }
    }

    /// <summary>
    /// A helper type for debugging purposes.
    /// </summary>
    /// <typeparam name="T0">The type of the Name parameter.</typeparam>
    /// <typeparam name="T1">The type of the Drives parameter.</typeparam>
    [DebuggerDisplay("Name={Name}, Drives={Drives}")]
    internal sealed class DriveGroup<T0, T1>
    {
        private T0 _Name;
        public T0 Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private T1 _Drives;
        public T1 Drives
        {
            get { return _Drives; }
            set { _Drives = value; }
        }

        public DriveGroup(T0 Name, T1 Drives)
        {
            _Name = Name;
            _Drives = Drives;
        }
        public override string ToString()
        {
            // Drives is formatted with its own ToString, which for a collection type usually gives
            // the type name rather than the items.
            return string.Format(null, "{{ Name = {0}, Drives = {1} }}", this._Name, this._Drives);
        }
    }

    /// <summary>
    /// A helper type for debugging purposes.
    /// </summary>
    /// <typeparam name="T0">The type of the Name parameter.</typeparam>
    [DebuggerDisplay("Name={Name}")]
    internal sealed class NamedValue<T0>
    {
        private T0 _Name;
        public T0 Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public NamedValue(T0 Name)
        {
            _Name = Name;
        }
        public override string ToString()
        {
            // A null Name formats as empty text, giving "{ Name =  }".
            return string.Format(null, "{{ Name = {0} }}", this._Name);
        }
    }
}

namespace CloudDriveUI.My
{
    /// <summary>
    /// Helper class to expose static members.
    /// </summary>
    [StandardModule, HideModuleName, GeneratedCode("MyTemplate", "11.0.0.0")]
    internal sealed class ApplicationHost
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComVisible(false)]
        internal sealed class ThreadStaticInstance<T0> where T0 : new()
        {
            /// <summary>
            /// One slot per thread: each thread that reads GetInstance gets its own T0, and a value
            /// set on one thread is never seen by another. Instances are not shared or disposed
            /// here.
            /// </summary>
            [ThreadStatic] private static T0 _instance;

            /// <summary>
            /// The wrapper itself holds no state, so every ThreadStaticInstance&lt;T0&gt; with the
            /// same T0 returns the same per-thread object.
            /// </summary>
            internal T0 GetInstance
            {
                [DebuggerHidden]
                get
                {
                    // A null check on an unconstrained T0 is always false for value types, so for
                    // a struct T0 the thread's default value is returned and nothing is created.
                    if (_instance == null)
                    {
                        // Created lazily on the first read per thread; if T0's constructor throws,
                        // the slot stays null and the next read tries again.
                        _instance = Activator.CreateInstance<T0>();
                    }

                    return _instance;
                }
            }

            [DebuggerHidden]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public ThreadStaticInstance()
                : base()
            {
            }
        }
    }
}
