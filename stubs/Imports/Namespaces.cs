// Stands in for the MiniJSON and DOTween plug-ins: the game only imports their namespaces. An empty namespace is not
// kept in a compiled library, so each holds one internal placeholder type that nothing uses.
namespace MiniJSON { internal static class Imported { } }
namespace DG.Tweening { internal static class Imported { } }
