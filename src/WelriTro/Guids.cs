/*
 * Returns one GUID from two fixed tables of 31 entries each. The table is picked by whether the
 * current UTC month is even or odd, and the entry by the day of the month plus the day of the
 * week. The choice therefore depends only on the UTC date and changes at UTC midnight.
 */
using System;

namespace WelriTro
{
    public static class Guids
    {
        /// <summary>
        /// Used in even months. It must keep exactly 31 entries, because GetCurrentGuid indexes it
        /// with values 0 to 30 and a shorter array would throw IndexOutOfRangeException on some
        /// days.
        /// </summary>
        private static readonly Guid[] evenGuids = new Guid[] {
            new Guid("2283842a-8d47-4d52-9d8e-8a2a55b2e868"),
            new Guid("419c7552-7205-4852-84dd-46d8385858dc"),
            new Guid("ce3de97e-6784-49ad-aa19-473c773c8106"),
            new Guid("50ded010-c1b0-4233-9880-00b09f489208"),
            new Guid("661aa1ea-afdd-4cb9-a688-d925265ae1c6"),
            new Guid("7c019668-a9d6-4663-b400-a2feed28cf23"),
            new Guid("adf5985e-2a3a-4fa2-8243-4d33981a7cde"),
            new Guid("68e352a4-29f3-471f-b88e-dba3bec81acf"),
            new Guid("70ba7521-5da6-4892-8eb4-aaf08bcc7721"),
            new Guid("12860dde-6e19-48c9-b198-12b80a712e19"),
            new Guid("5edf53a9-c77d-4b1a-8a46-dda9d36862e6"),
            new Guid("afa70f1a-6ddc-4105-9750-e1a5a4b6dee1"),
            new Guid("1fd110d2-5341-4bb4-a629-d2dafc3f525c"),
            new Guid("2c7f85f2-90cb-47a5-a579-50807c4cbf3a"),
            new Guid("46c8c5f7-c193-4dfa-8ae4-1e7a2f7b8f56"),
            new Guid("933be116-55b5-484a-8252-65a7e55a5044"),
            new Guid("7cfd0243-c7b0-4282-9911-a28cfdd964eb"),
            new Guid("239a8ac7-1c24-43f1-a2b1-fb9f14b49ab4"),
            new Guid("0d445095-6144-4fe0-9555-4a3cba7674e6"),
            new Guid("1f783cf2-6741-443f-b342-8400b643d86e"),
            new Guid("dad59f2b-74e0-40f7-8159-ed07dfe53a6f"),
            new Guid("0521e5f2-5707-457d-93db-87c4dfcc593c"),
            new Guid("7d376cda-b8cb-4d5e-a2da-59f321e4545a"),
            new Guid("804771a0-090b-4481-8637-7626d8e86165"),
            new Guid("9ccf1abc-8689-4e99-86b7-e0949cba5316"),
            new Guid("b33f24a2-e5e2-4d4b-b3a7-9293241f4934"),
            new Guid("522d4179-33ad-4dd9-9ac6-d912d68510fd"),
            new Guid("fec1f305-090c-4343-84b8-dac14f6a75f7"),
            new Guid("bedab92a-8924-424c-8d3b-ec07ba4a3fc8"),
            new Guid("dac6f8a3-2071-4440-b1cb-6e741906052a"),
            new Guid("9cf0b312-8151-4389-b2d8-905851c88e76")
        };

        /// <summary>
        /// Used in odd months, including January. The same 31-entry requirement applies.
        /// </summary>
        private static readonly Guid[] oddGuids = new Guid[] {
            new Guid("3a2f90ba-7037-41da-831d-4fd8473fc057"),
            new Guid("00c814fe-098b-4204-9791-eabe24baa9f2"),
            new Guid("8d346ed2-b8d9-4aea-b1ad-95a78ebf624b"),
            new Guid("34991885-1686-4171-9fae-30a384fe328a"),
            new Guid("5fa76423-97ef-4dfd-8cf4-41bd48e25ceb"),
            new Guid("be8175f4-686a-4bd4-ae1b-965ff9bdb121"),
            new Guid("59815ece-92b0-4e30-8df0-3911e1f65830"),
            new Guid("c230d35e-63ad-4fb2-ab12-1bb712852d01"),
            new Guid("ee6d0756-d764-4908-94ee-03f51bfc3210"),
            new Guid("7125b2e0-857d-4ffa-97a8-f13dd741946f"),
            new Guid("73c0a261-d0c1-4ea2-843d-68510aa8521e"),
            new Guid("2b948863-5938-4e0b-ad1c-ba428a707a90"),
            new Guid("9d6a1680-6f55-4912-a372-abee91e2ee27"),
            new Guid("b549840b-69cd-4ff7-a1b1-f6532cc49ff7"),
            new Guid("c3daf980-f8a9-41a9-8c5c-6be9a08e6043"),
            new Guid("7e27da39-953a-4090-a805-df59785f1dbf"),
            new Guid("3d9d2054-ef1a-40bd-bb0f-4e6e948ac1a8"),
            new Guid("2b7ebe1c-1904-42db-845b-b5aa49ff6c70"),
            new Guid("7777dc88-61fb-45a6-9f26-b82413767184"),
            new Guid("28b51c47-a72c-48f6-95de-4e8c945b58d5"),
            new Guid("3270654f-cc6f-465c-a259-b7821c5e37cb"),
            new Guid("7ec2f4b9-142c-4e7f-a76c-c3065528ee0c"),
            new Guid("f25a51e5-a0d5-4225-90ee-9ab4e19c839d"),
            new Guid("c1413c3e-72ac-4274-9351-e0e7052b403d"),
            new Guid("c7f11e0d-1594-48d7-807c-b1d12ff5704d"),
            new Guid("59bdbeb5-3cc4-4bd9-94a2-0eb7a4651aee"),
            new Guid("122f984a-c504-4d54-814b-738e9f451a33"),
            new Guid("1f11cf5a-b44c-4dff-8a46-73f067f4c0ab"),
            new Guid("66f74fdd-b010-409d-902a-2f737862ca0e"),
            new Guid("4f569747-446d-417b-899d-4bf5b0b8f726"),
            new Guid("ade2f050-1733-4bfb-a33b-d29d571a2fc6")
        };

        public static Guid GetCurrentGuid()
        {
            // Using UTC means every device picks the same entry at the same moment, whatever its
            // time zone.
            DateTime now = DateTime.UtcNow;
            bool isEven = now.Month % 2 == 0;
            // Day runs from 1 to 31 and DayOfWeek from 0 (Sunday) to 6, so the sum runs from 1 to
            // 37 and modulo 31 keeps the index within 0 to 30. For example, the 15th on a
            // Wednesday gives 15 + 3 = 18. The 31st on a Sunday gives 31 % 31 = 0, and the 30th on
            // a Saturday gives 36 % 31 = 5.
            int guidIndex = (now.Day + (int)now.DayOfWeek) % 31;
            return isEven ? evenGuids[guidIndex] : oddGuids[guidIndex];
        }
    }
}
