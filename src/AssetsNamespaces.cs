namespace Assets.Scripts.Initializers
{
}

namespace Assets.Scripts.Architecture.ServiceLocators
{
}
