/*
 * Holds a fixed set of sample HL7 v2 messages and, through Init, gathers them into one shared
 * list. Each message is a string array with one pipe-delimited segment per element, starting with
 * an MSH header whose encoding characters are ^~\&. Nothing is parsed here; callers pick messages
 * from HL7exs after Init has run, or read the sample fields directly.
 */
using System.Collections.Generic;

namespace HL7ECSLib
{
    public static class W4MHl7
    {
        /// <summary>
        /// Appends the eight sample arrays in a fixed order, so after one call HL7exs[0] is the
        /// DYN^O01 message and HL7exs[7] the query. Each call appends again, so calling Init twice
        /// leaves sixteen entries with every message present twice. The list holds the same array
        /// objects as the fields, so changing an element through HL7exs changes the field as well.
        /// </summary>
        public static void Init()
        {
            HL7exs.Add(SampleHL7DYN_O01Message);
            HL7exs.Add(SampleHL7ORM_O01Message);
            HL7exs.Add(SampleHL7ORU_R01Message);
            HL7exs.Add(SampleHL7ADT_A01Message);
            HL7exs.Add(SampleHL7ADT_A08Message);
            HL7exs.Add(SampleHL7ADT_A40Message);
            HL7exs.Add(SampleHL7ADT_CompleteMessage);
            HL7exs.Add(SampleHL7Query_Message);
        }


        /// <summary>
        /// Empty until Init runs; as a public static mutable field, anything one caller adds or
        /// removes is seen by every other user of the class.
        /// </summary>
        public static List<string[]> HL7exs = new List<string[]>();

        /// <summary>
        /// Two segments only: the header, declaring message type DYN^O01, and a patient
        /// identification (PID) segment.
        /// </summary>
        public static string[] SampleHL7DYN_O01Message = {
                                                          "MSH|^~\\&|TQADK|HL7V1.1|QOPDK|QOPDK|20071023141706||DYN^O01|00006815|P|2.3.1||||||8859/1|",
                                                          "PID|||S0000001A||DOE JOHN||19301021|M|||100 SAMPLE STREET 1 #01-001^^^^100001|"
                                                      };

        /// <summary>
        /// Order message (ORM^O01): header, patient (PID), visit (PV1), common order (ORC),
        /// observation request (OBR) and a site-defined Z segment, ZDS.
        /// </summary>
        public static string[] SampleHL7ORM_O01Message = {
                                                          "MSH|^~\\&|TQADK|HL7V1.1|QOPDK|QOPDK|20071023141706||ORM^O01|00006815|P|2.3.1||||||8859/1|",
                                                          "PID|||S0000001A||DOE JOHN||19301021|M|||100 SAMPLE STREET 1 #01-001^^^^100001|||||||||||||||||||||||||||",
                                                          "PV1||O||||||RA071500792||||||||||A|RM1000004722|||||||||||||||||||||||||20071022165500|",
                                                          "ORC|NW||SGRA071500792^SGH AICO||IP||^^^20071022165600^^A|||TQAMOD||02422H^SMITH ALAN|||||^^L|",
                                                          "OBR|||SGRA071500792^SGH AICO|CHE1V^CHEST^TQADK^^^QUADRAT||20071023141704|20071022165600|||||||||02422H^SMITH ALAN||SG5046774|SG5046774|SG5046774|||||||^^^20071022165600^^A||||^5046774+RADIN++SGH RA071500792+RADIN++00RAIO|||^^^SGH AICO||20071022165600|||||||||||",
                                                          "ZDS|1.3.51.0.1.1.10.168.20.34.SG5046774.SG5046774^QOPDK^Application^DICOM|^MOBX|1|ST|REPORTING^Reporting Institution||SGHMI|"
                                                      };

        /// <summary>
        /// Observation result message (ORU^R01) whose eight OBX segments are numbered 1 to 8 in
        /// their first field, each holding one value whose type, HD or TX, is given in the second
        /// field.
        /// </summary>
        public static string[] SampleHL7ORU_R01Message = {
                                                          "MSH|^~\\&|MESA_RPT_MGR|EAST_RADIOLOGY|REPOSITORY|XYZ|||ORU^R01|MESA475eb654|P|2.3.1||||||||",
                                                          "PID|||5^^^mpa||Roe^Richard||19500131|M|||Example Ave 1^^Sampletown^^00000^US||||||||2601||||||||Arb.|",
                                                          "PV1||O|||||||||||||||||0855025211^^^^0855025211|000003||||||||||||||||||||||||20080220|",
                                                          "OBR||1552647.1||ROE_CP^Cor pulmo^mpa^ROE_CP^CP^mpa||||||||||||A225021^Brown^Peter^^^OA Dr.|||1552647.1|1552647.1||||CR|||^^^^20080221^3|", 
                                                          "OBX|1|HD|^SR Instance UID||1.3.51.0.7.1265535119.17104.33870.32953.8838.26602.20895||||||F||||||", 
                                                          "OBX|2|TX|^SR Text||History Cough||||||F||||||", 
                                                          "OBX|3|TX|^SR Text||Findings PA evaluation of the chest demonstrates the lungs to be expanded and clear.||||||F||||||", 
                                                          "OBX|4|TX|^SR Text||Conclusions Normal PA chest x-ray.||||||F||||||", 
                                                          "OBX|5|HD|^Study Instance UID|2|1.2.4.0.13.1.432252867.1552647.1||||||F||||||", 
                                                          "OBX|6|HD|^Series Instance UID|2|1.3.51.0.7.12214652661.31735.51265.43290.51625.27707.46491||||||F||||||", 
                                                          "OBX|7|HD|^SOP Instance UID|2|1.3.51.0.7.1265535119.17104.33870.32953.8838.26602.20894||||||F||||||", 
                                                          "OBX|8|HD|^SOP Class UID|2|1.2.840.10008.5.1.4.1.1.1||||||F||||||"
                                                          };

        /// <summary>
        /// Admit message (ADT^A01) with an EVN segment repeating the trigger code A01, then PID,
        /// PV1 and PV2. The initializer ends with a trailing comma, which C# permits, so the array
        /// still has five elements.
        /// </summary>
        public static string[] SampleHL7ADT_A01Message = {
                                                          "MSH|^~\\&|ISH|ISH^CG|CLOVERLEAF|CLOVERLEAF|20080718090206|NP11I0|ADT^A01^|00081033|P|2.3|||AL|NE", 
                                                          "EVN|A01|20080718090206|||CPSUAT1||", 
                                                          "PID|||S0000002B^I^M11^MRN||TESTING FOR HD UGRADING^^^^Mr^^^^^^||19580101091000.0000+0800|M||IN|2 EXAMPLE STREET 1^^^^^SG^^^^^^||||EN|||||P||||||1||SG||N||||||||", 
                                                          "PV1||I|WA37@CG^^^CG^^^^^|EL|||08990G^GREEN MARK^^^^MO^^^^^^^^^^^|||SUR||||||N|08990G^GREEN MARK^^^^MO|I|6908000289Z|B2|B2|||||||||||||||||||||||20080718090014|||||||Y|", 
                                                          "PV2||||||||||||||||||||||||||||20080718090014",
                                                          };

        /// <summary>
        /// Patient update (ADT^A08) with EVN, PID and PV1; the header stops at its version field,
        /// with no trailing empty fields.
        /// </summary>
        public static string[] SampleHL7ADT_A08Message = {
                                                          "MSH|^~\\&|TQADK|HL7V1.1|QOPDK|QOPDK|20071029092423||ADT^A08|00059596|P|2.3.1",
                                                          "EVN|A08|20071029092423",
                                                          "PID|||S0000003C||BLACK ANNA^^^^||19390701|M|||3 EXAMPLE ESTATE^^^^100003^SINGAPORE||90000000|||S||||||||||||",
                                                          "PV1||I|W44A^^^^^^^^W44A||||09937F^WHITE DAVID^AC^||||||||||||6707156580B"
                                                       };

        /// <summary>
        /// Merge message (ADT^A40): the MRG segment after PID carries the prior identifier being
        /// merged into the patient named in PID.
        /// </summary>
        public static string[] SampleHL7ADT_A40Message = {
                                                          "MSH|^~\\&|ISH|ISH^KK|CLOVERLEAF|CLOVERLEAF|20080718134706|NP0600|ADT^A40^|00140804|P|2.4|||AL|NE", 
                                                          "EVN|A40|20080718134706|||USER01||", 
                                                          "PID||3021028702|S0000004D^I^M11^MRN||KKH SCM SIT - PATIENT A JR^^^^Ms^^^^^^||20080717|F||CN|4 EXAMPLE ROAD #2-1^^^^^SG^^^^^^||60000000||EN|S||||P||||||1||SG||N||||||||", 
                                                          "MRG|X0700804496F^^^^^^^||||||"
                                                          };

        /// <summary>
        /// Despite the field name, the header declares an ORM^O01 order message; after it come PID,
        /// OBC, OBR and ZDS segments.
        /// </summary>
        public static string[] SampleHL7ADT_CompleteMessage = {
                                                              "MSH|^~\\&|DCM4CHEE|DCM4CHEE|RIS|RIS|20091009130136.313||ORM^O01|1251447525944|P|2.3||||||8859/1", 
                                                              "PID|||91191104^^^||Jane||19991224|F", 
                                                              "OBC|SC|SG63390689886472|SG63390689886472||CM", 
                                                              "OBR|1|SG63390689886472|SG63390689886472|^^", 
                                                              "ZDS|20091009125806.63390689886471011600^DCM4CHEE^Application^DICOM"};

        /// <summary>
        /// Query message (QRY^A19) with a QRD query definition as its only segment after the
        /// header.
        /// </summary>
        public static string[] SampleHL7Query_Message = { 
                                                      "MSH|^~\\&|MYSENDER|MYRECEIVER|MYAPPLICATION||200612211200||QRY^A19|1234|P|2.4",
                                                      "QRD|200612211200|R|I|GetPatient|||1^RD|0101701234|DEM||" };


    }

}
