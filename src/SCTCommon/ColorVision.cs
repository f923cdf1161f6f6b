/*
 * Names four colour-vision modes: normal vision and three dichromacy types.
 */
namespace SCTCommon;

internal enum ColorVision { Normal, Protanopia, Deuteranopia, Tritanopia }
