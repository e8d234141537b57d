using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data {
    /// <summary>
    /// Members travel by name in this namespace, so renaming a member or the contract breaks
    /// terminals that read it.
    /// </summary>
    [DataContract(Name = "CardMaskInfoType", Namespace = "Resto.Card.Presentation.DTO")]
    public enum CardMaskInfoType
    {
        // тип формата карт, используемый в jalneLio по умолчанию
        [EnumMember]
        JalneLioDefaultFormat,
        // формат номеров карт c пластиковых карт
        [EnumMember]
        Plastek,
        // пользовательский формат кодирования номеров карт
        [EnumMember]
        CardNumberMask,
        // пользовательский формат кодирования штрих-кодов карт
        [EnumMember]
        CardBarcodeMask,
        [EnumMember]
        MagCardMask,
        [EnumMember]
        PhoneMask,
        [EnumMember]
        DiscountCardMask,
        [EnumMember]
        TechCardMask
    }
}
