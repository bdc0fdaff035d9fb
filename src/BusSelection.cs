public static class BusSelection
{
    /// <summary>
    /// 1-based, matching the child order under the player.
    /// </summary>
    public static int vehcileNumber = 1;
}
