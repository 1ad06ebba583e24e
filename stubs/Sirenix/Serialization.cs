// A stand-in for Sirenix.Serialization (Odin Serializer), which no registry serves:
// GameData.cs names the namespace and calls nothing of it.
namespace Sirenix.Serialization
{
}
