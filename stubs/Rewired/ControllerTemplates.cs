// Stand-in for Rewired's controller-template interfaces, which src/Rewired/IFlightPedalsTemplate.cs
// extends; nothing implements them here.
namespace Rewired
{
    public interface IControllerTemplate { }

    public interface IControllerTemplateAxis { }
}
