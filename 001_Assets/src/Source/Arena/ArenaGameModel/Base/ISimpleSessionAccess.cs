namespace Game.Arena
{
  /// <summary>
  /// Marker for classes that reach the running CArenaSession through CSimpleSessionAccessProvider.
  /// </summary>
  public interface ISimpleSessionAccess
  {
  }
}
