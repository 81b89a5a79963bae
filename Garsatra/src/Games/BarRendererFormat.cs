namespace Garsatra.Games {
  /// <summary>
  /// Image format BarRenderer saves the bar in.
  /// </summary>
  public enum BarRendererFormat {
    FormatBMP,
    FormatPNG
  }
}
