/*
 * Looks up the text of a loca id in the CDralaviaLocaManager instance, either plainly or together
 * with a tag.
 */
namespace Game
{
    public static class LocaExtensionsDRALAVIA
    {
        public static string Localize(this int _locaId)
        {
            return CDralaviaLocaManager.GetInstance().Get(_locaId);
        }

        public static string LocalizeWithTag(int _locaId, int _tag)
        {
            return CDralaviaLocaManager.GetInstance().Get(_locaId, _tag);
        }
    }
}
