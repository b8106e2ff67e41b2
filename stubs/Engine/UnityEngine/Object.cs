// Stand-in for UnityEngine.Object: the base of every engine object. A destroyed object compares
// equal to null, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        /// <summary>
        /// For a plain Object the destroyed flag is set at once, so it compares equal to null
        /// straight away, while Unity delays actual destruction until after the current Update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.DestroyComponent();
            else
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            var all = FindObjectsOfType<T>(includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.All.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (go is T g)
                    list.Add(g);
                foreach (var c in go.components)
                    if (c is T t && !c.destroyed)
                        list.Add(t);
            }
            return list.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A blank asset of the asked type (missing art), used by Resources and AssetBundle.
        internal static T Blank<T>(string name) where T : Object
        {
            var obj = (T)Activator.CreateInstance(typeof(T), true);
            obj.name = name;
            return obj;
        }
    }
}
