/// <summary>
/// An empty singleton; all of its behaviour comes from the generic singleton base.
/// </summary>
public class GameManager : Dralavel.SingletonMonoBehaviour<GameManager> {
}
