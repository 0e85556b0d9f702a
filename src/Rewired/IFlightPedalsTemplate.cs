namespace Rewired {
    ///////////////////////////////////////////////////////////////////////////////////////////
    #region IFlightPedalsTemplate
    /// <summary>
    /// Flight Pedals Controller Template.
    /// </summary>
    /// <exclude />
    /// <AssemblySupport>
    ///     <AssemblySupport CPP="true" CSharp="true" VB="true" Boo="true" JS="false" />
    /// </AssemblySupport>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
    #endregion // IFlightPedalsTemplate
}
