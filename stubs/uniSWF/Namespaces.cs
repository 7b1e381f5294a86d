// Stand-in for the uniSWF renderer, written for this project: the renderer's namespaces that 001's
// files name in `using` lines but take nothing from. A namespace exists for a `using` line only if
// a type is declared in it, so each of these holds one internal marker type, used by nothing.
namespace pumpkin.display.Test { internal static class NamespaceMarker { } }
namespace pumpkin.external { internal static class NamespaceMarker { } }
namespace pumpkin.geom { internal static class NamespaceMarker { } }
namespace pumpkin.globalization { internal static class NamespaceMarker { } }
namespace pumpkin.managers { internal static class NamespaceMarker { } }
namespace pumpkin.net { internal static class NamespaceMarker { } }
namespace pumpkin.recorders { internal static class NamespaceMarker { } }
namespace pumpkin.tools.assetBundles { internal static class NamespaceMarker { } }
namespace pumpkin.tween { internal static class NamespaceMarker { } }
namespace pumpkin.tweenUtils { internal static class NamespaceMarker { } }
namespace pumpkin.ui.controls { internal static class NamespaceMarker { } }
namespace pumpkin.ui.styles { internal static class NamespaceMarker { } }
namespace pumpkin.utils { internal static class NamespaceMarker { } }
namespace LibUniSWF { internal static class NamespaceMarker { } }
namespace UniSWF { internal static class NamespaceMarker { } }
