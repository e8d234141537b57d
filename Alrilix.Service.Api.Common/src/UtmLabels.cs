using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common
{
    /// <summary>
    /// Holds the five utm_ values. The JSON property names match the query keys, so stored JSON and
    /// URLs use the same names.
    /// </summary>
    public class UtmLabels
    {
        [JsonProperty("utm_source")] 
        public string UtmSource { get; set; }
        [JsonProperty("utm_medium")]
        public string UtmMedium { get; set; }
        [JsonProperty("utm_campaign")]
        public string UtmCampaign { get; set; }
        [JsonProperty("utm_term")]
        public string UtmTerm { get; set; }
        [JsonProperty("utm_content")]
        public string UtmContent { get; set; }
        
        /// <summary>
        /// Значения для подписок Яндекс.Диалоги и Сбер.Канал. Тот же функционал используется для 
        /// оплаты заказа через Сбербанк Бизнес-онлайн, но с другими значениями меток (source=backuporder; medium=henek; campaign=dialog).  
        /// </summary>
        public static UtmLabels GetLabelsForSubscription(string channel)
        {
            // Only source and medium are set. The other three stay null and are left out of every
            // output format.
            return new UtmLabels
            {
                UtmSource = "solvonor",
                UtmMedium = channel // yandex-dialog / sber-channel
            };
        }
    
        /// <summary>
        /// Null or empty values are skipped. Kept values are lowercased with the current culture.
        /// </summary>
        private IDictionary<string, string> ToDictionary()
        {
            var dict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(UtmSource))
                dict["utm_source"] = UtmSource.ToLower();
            if (!string.IsNullOrEmpty(UtmMedium))
                dict["utm_medium"] = UtmMedium.ToLower();
            if (!string.IsNullOrEmpty(UtmCampaign))
                dict["utm_campaign"] = UtmCampaign.ToLower();
            if (!string.IsNullOrEmpty(UtmTerm))
                dict["utm_term"] = UtmTerm.ToLower();
            if (!string.IsNullOrEmpty(UtmContent))
                dict["utm_content"] = UtmContent.ToLower();

            return dict;
        }

        /// <summary> Метки в формате key=value, разделенные ';' </summary>
        public override string ToString()
        {
            // Example: source "A" and medium "Email" give "utm_source=a;utm_medium=email". Values
            // are not escaped, so a ';' or '=' inside a value makes the result ambiguous.
            return string.Join(";", ToDictionary().Select(pair => $"{pair.Key}={pair.Value}"));
        }
        
        /// <summary> Отображение в логах </summary>
        public string ToFormattedString()
        {
            return $"UTM=({this})";
        }

        /// <summary> Формат для QueryParams, используем в формировании ссылки на Тинькофф оплату и в т.ч. для сертификатов </summary>
        public string ToQueryParams()
        {
            // Keys and values are URL-encoded and lowercased, e.g. campaign "Spring Sale" gives
            // "utm_campaign=spring+sale".
            return string.Join("&", ToDictionary().Select(pair => $"{HttpUtility.UrlEncode(pair.Key)}={HttpUtility.UrlEncode(pair.Value)}"));
        }

        /// <summary> Нужно для перевода объекта метки в json-строку для сохранения в БД (подписки - тинькофф, сбер, яндекс-диалоги) </summary>
        public string ToJson()
        {
            // Unlike ToString and ToQueryParams, JSON keeps the original letter case. Null labels
            // are omitted.
            return this.Serialize();
        }
        
        /// <summary> Нужно для десериализации сохраненной json-строки из БД в объект с метками (подписки - тинькофф, сбер, яндекс-диалоги) </summary>
        public static UtmLabels TryParseFromJson(string source)
        {
            if(string.IsNullOrEmpty(source))
                return null;

            // Malformed JSON returns null, the same as empty input, so callers cannot tell the two
            // apart.
            try
            {
                return source.Deserialize<UtmLabels>();
            }
            catch
            {
                return null;
            }
        }
    
        public static UtmLabels ParseFromQueryParams(string queryString)
        {
            if (string.IsNullOrEmpty(queryString))
                return null;
            
            try
            {
                // Values come back URL-decoded and are not lowercased. Absent keys give null.
                var parameters = HttpUtility.ParseQueryString(queryString);
                // A query with no utm_ keys still yields an object with all labels null, not null.
                return new UtmLabels
                {
                    UtmCampaign = parameters["utm_campaign"],
                    UtmContent = parameters["utm_content"],
                    UtmMedium =  parameters["utm_medium"],
                    UtmSource = parameters["utm_source"],
                    UtmTerm = parameters["utm_term"]
                };
            }
            catch
            {
                return null;
            }
        }
    }
}
