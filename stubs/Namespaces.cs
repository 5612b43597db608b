// Stand-in for three plugins that can't be had here and that src only names in using lines:
// TouchScript (touch gestures), ProCamera2D (a 2D camera) and Master Audio (a sound manager).
namespace TouchScript.Gestures { }
namespace Com.LuisPedroFonseca.ProCamera2D { }
namespace DarkTonic.MasterAudio { }
