// Namespaces that stage scripts import. No script here uses a type from them.
namespace EscapeSystem.ObjReferenceInterface.Event
{
}

namespace EscapeSystem.Tweens
{
}

namespace EscapeSystem.Sound
{
}

namespace EscapeSystem.PlayerPart
{
}
