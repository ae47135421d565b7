// Stand-in for the panel programming host: a plain in-memory panel model, the objects that the
// host would hand to a validation plug-in.
using System.Collections.Generic;
using EDUIWorkflowInterfaces;

namespace PanelDefinition
{
    /// <summary>
    /// A panel object. Created with a parent, it becomes one of the parent's members.
    /// </summary>
    public class ObjectInstance : IObjectInstance
    {
        private readonly List<IObjectInstance> members = new List<IObjectInstance>();

        public ObjectInstance(string fullObjectID, string fullObjectName, object value, ObjectInstance parent = null)
        {
            FullObjectID = fullObjectID;
            FullObjectName = fullObjectName;
            Value = value;
            Security = new ObjectSecurity();
            Parent = parent;
            if (parent != null)
                parent.members.Add(this);
        }

        public string FullObjectName { get; private set; }
        public string FullObjectID { get; private set; }
        public string FullName { get { return FullObjectName; } }
        public string Name { get { return FullObjectName.Substring(FullObjectName.LastIndexOf('.') + 1); } }
        public object Value { get; set; }
        public ObjectSecurity Security { get; private set; }
        public IObjectInstance Parent { get; private set; }
        public virtual bool IsArray { get { return false; } }
        public int ObjectCount { get { return members.Count; } }
        public bool IsSimple { get { return members.Count == 0 && !IsArray; } }
        public bool IsComplex { get { return members.Count > 0 && !IsArray; } }
        public IEnumerable<IObjectInstance> Descendents { get { return members; } }
        protected IList<IObjectInstance> Members { get { return members; } }
    }

    /// <summary>
    /// A panel object whose members are the array's elements.
    /// </summary>
    public class ObjectInstanceArray : ObjectInstance, IObjectInstanceArray
    {
        public ObjectInstanceArray(string fullObjectID, string fullObjectName, ObjectInstance parent = null)
            : base(fullObjectID, fullObjectName, null, parent)
        {
        }

        public override bool IsArray { get { return true; } }
        public int Count { get { return ObjectCount; } }
        public IObjectInstance this[int index] { get { return Members[index]; } }
    }

    /// <summary>
    /// The objects of a panel, found by object name or object ID.
    /// </summary>
    public class PanelInstance : IPanelInstance
    {
        private readonly Dictionary<string, IObjectInstance> objects = new Dictionary<string, IObjectInstance>();

        public IObjectInstance this[string nameOrID]
        {
            get
            {
                IObjectInstance obj;
                return objects.TryGetValue(nameOrID, out obj) ? obj : null;
            }
        }

        public T Add<T>(T obj) where T : IObjectInstance
        {
            objects[obj.FullObjectName] = obj;
            objects[obj.FullObjectID] = obj;
            return obj;
        }
    }

    public class PanelType : IPanelType
    {
        public string Revision { get; set; }
    }

    public class Panel : IPanel
    {
        public IPanelInstance PanelDetails { get; set; }
        public IPanelType Type { get; set; }
    }

    public class PanelAccount : IPanelAccount
    {
        public IPanel Panel { get; set; }
        public OemResult OemResult { get; set; }
        public bool PanelContacted { get; set; }
    }

    public class UserRight : IUserRight
    {
        public int ID { get; set; }
    }

    public class UserRights : List<IUserRight>, IUserRights
    {
    }
}
