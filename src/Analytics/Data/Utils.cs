using Data;

namespace Analytics.Data {
  public static class Utils {
    /// <summary>
    /// World 0, level 3 gives "w0-l3"; endless runs give "endless".
    /// </summary>
    public static string levelStr(int world, int level) { return string.Format("w{0}-l{1}", world, level); }

    public static string levelStr(GameMode gm) {
      return gm.levelGM.map(lgm => levelStr(lgm.world, lgm.level)).getOrElse("endless");
    }
  }
}
