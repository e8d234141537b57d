namespace jalneLio.Pos.Bo
{
    /// <summary>
    /// Предопределённые типы внешних идентификаторов
    /// </summary>
    public enum PosJalneLioExternalIdType
    {
        /// <summary>
        /// Numbers are set explicitly, so reordering members does not change them.
        /// </summary>
        Phone = 0,

        MagnetCard = 1,

        RfidCard = 2,

        ClientQrCode = 3
    }
}
