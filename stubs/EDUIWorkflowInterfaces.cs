// Stand-in for the panel programming host: the interfaces through which it hands its panel,
// objects, account and user rights to a validation plug-in. Only the members the plug-in calls.
using System.Collections.Generic;
using PanelDefinition;

namespace EDUIWorkflowInterfaces
{
    /// <summary>
    /// One object (property) of a panel: a simple value, a complex object or an array.
    /// </summary>
    public interface IObjectInstance
    {
        string FullObjectName { get; }
        string FullObjectID { get; }
        string FullName { get; }
        string Name { get; }
        object Value { get; set; }
        ObjectSecurity Security { get; }
        IObjectInstance Parent { get; }
        bool IsArray { get; }
        int ObjectCount { get; }
        bool IsSimple { get; }
        bool IsComplex { get; }
        IEnumerable<IObjectInstance> Descendents { get; }
    }

    public interface IObjectInstanceArray : IObjectInstance
    {
        int Count { get; }
        IObjectInstance this[int index] { get; }
    }

    /// <summary>
    /// The objects of a panel, by object name or object ID; null when the panel has no such object.
    /// </summary>
    public interface IPanelInstance
    {
        IObjectInstance this[string nameOrID] { get; }
    }

    public interface IPanelType
    {
        string Revision { get; }
    }

    public interface IPanel
    {
        IPanelInstance PanelDetails { get; }
        IPanelType Type { get; }
    }

    public interface IPanelAccount
    {
        IPanel Panel { get; }
        OemResult OemResult { get; }
        bool PanelContacted { get; }
    }

    public interface IUserRight
    {
        int ID { get; }
    }

    public interface IUserRights : IEnumerable<IUserRight>
    {
    }
}
