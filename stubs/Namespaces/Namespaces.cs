// Stand-in for outside namespaces that src/ names only in a using line (nothing in them is called): each holds one empty
// internal marker type, since a namespace with no type does not reach a referencing assembly.
namespace TalnevanRocket { internal static class NamespaceMarker { } }
namespace Doozy.Engine.UI { internal static class NamespaceMarker { } }
namespace Games.Platforms { internal static class NamespaceMarker { } }
namespace GooglePlayGames.BasicApi.SavedGame { internal static class NamespaceMarker { } }
