/*
 * Supplies the Scani InterfaceBroker that the marshallers receive as a parameter.
 */
namespace Ixvera.IFace.Scani
{
    public interface IInterfaceBrokers
    {
        InterfaceBroker Scani { get; }
    }
}
