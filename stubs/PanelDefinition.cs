// Stand-in for the panel programming host: the enums and the security settings of its panel
// definition.
namespace PanelDefinition
{
    /// <summary>
    /// Who a setting applies to. A setting starts as Everyone; OBVAVAN restricts it.
    /// </summary>
    public enum COMPONENT_SCOPE
    {
        Everyone = 0,
        OBVAVAN
    }

    /// <summary>
    /// The kind of installer an account belongs to.
    /// </summary>
    public enum OemResult
    {
        None = 0,
        SystemInstaller,
        MasterInstaller
    }

    /// <summary>
    /// Who may upload, view and edit an object.
    /// </summary>
    public class ObjectSecurity
    {
        public COMPONENT_SCOPE Uploadable { get; set; }
        public COMPONENT_SCOPE Viewable { get; set; }
        public COMPONENT_SCOPE Editable { get; set; }
    }
}
