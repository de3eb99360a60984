/*
 * Placeholder character with Dummy mind, parked at (-9999, -9999); xx and yy are ignored.
 */
namespace mylib
{
    /// <summary>
    /// 落下物用のダミーキャラ
    /// </summary>
    class DummyObject : MCharacter
    {
        public DummyObject(StageManager E, double xx, double yy)
        {
            mind = mylib.Mind.Dummy;
            manager = E;
            x = -9999;
            y = -9999;
        }
    }
}
