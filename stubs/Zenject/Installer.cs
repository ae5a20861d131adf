// Stand-in for Zenject (dependency injection): a plain installer, made by the container and told to add its bindings.
namespace Zenject
{
    public abstract class Installer<TDerived> where TDerived : Installer<TDerived>
    {
        [Inject] protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        public static void Install(DiContainer container) => container.Instantiate<TDerived>().InstallBindings();
    }
}
