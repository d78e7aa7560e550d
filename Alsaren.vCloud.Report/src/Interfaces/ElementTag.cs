/*
 * Defines report element tags: named markers that carry an Id and Name pair, a default flag and a
 * tag type. Equality and hashing use only Id and Name, so two separately built instances with
 * matching values act as one key in dictionaries and sets. A large set of predefined static tags
 * is created when the type initializes. FetusTags, DefaultTableTags and DefaultTags are then built
 * from those tags in declaration order. The attributes let both Json.NET and the data-contract
 * serializer read and write a tag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// The data-contract serializer writes only members marked [DataMember]. IsReference = true
    /// makes it write a tag that appears several times in one object graph once, and the later uses
    /// point back to that first copy.
    /// </summary>
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    [Serializable]
    public class ElementTag : IEquatable<ElementTag>
    {
        /// <summary>
        /// Id is half of the identity used by Equals and GetHashCode. The private setter keeps
        /// ordinary callers from changing it after construction, but the data-contract serializer
        /// can still set it during deserialization.
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// DisplayName is the only property left out of both formats. [JsonIgnore] keeps Json.NET
        /// from writing it, and the missing [DataMember] keeps the data-contract serializer from
        /// writing it, so it does not survive a round trip through either one.
        /// </summary>
        [JsonIgnore]
        public string DisplayName { get; set; }

        /// <summary>
        /// IsDefault and ElementTagType are serialized but take no part in equality, so two tags
        /// that differ only in these compare equal.
        /// </summary>
        [DataMember]
        public bool IsDefault { get; private set; }

        [DataMember]
        public ElementTagType ElementTagType { get; private set; }

        /// <summary>
        /// For a tag whose value is a JSON object, the name of the entry this tag shows.
        /// </summary>
        [DataMember]
        public string ParentName { get; set; }

        /// <summary>
        /// Sets every property except ParentName, which stays null until assigned. If the last two
        /// arguments are left out, the tag is General with an empty DisplayName.
        /// </summary>
        public ElementTag(string id, string name, bool isDefault, ElementTagType elementTagType = ElementTagType.General, string displayName = "")
        {
            Id = id;
            Name = name;
            IsDefault = isDefault;
            ElementTagType = elementTagType;
            // DisplayName is set through its public setter here, so a value passed in is not tied
            // to Id or Name and can be replaced later.
            DisplayName = displayName;
        }

        /// <summary>
        /// Typed equality: a null argument gives false; otherwise Id and Name must both match.
        /// DisplayName, IsDefault, ElementTagType and ParentName are ignored, so a tag read back
        /// from storage equals the static tag with the same Id and Name.
        /// </summary>
        public bool Equals(ElementTag other)
        {
            if (other == null)
            {
                return false;
            }

            // Comparison is ordinal and case-sensitive, and a null Id or Name matches only another
            // null. For example, DiseaseName and Conclusion below are built with the same Id
            // string but different names, so the Name test fails and they are unequal.
            return string.Equals(Id, other.Id) && string.Equals(Name, other.Name);
        }

        /// <summary>
        /// Object overload, used by non-generic collections and object.Equals. The type test also
        /// accepts derived types, then hands off to the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is ElementTag && Equals((ElementTag)obj);
        }

        /// <summary>
        /// Built from the same two fields as Equals, so equal tags always produce the same hash, as
        /// Dictionary and HashSet require. Multiplying the Id hash by 397 before the XOR stops
        /// swapped Id and Name values from cancelling out the way a bare XOR would.
        /// </summary>
        public override int GetHashCode()
        {
            // A null field contributes 0. With Id and Name both null the result is 0; with only
            // Name null it is the Id hash times 397. The multiplication wraps without error on
            // overflow in the default unchecked context.
            return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ (Name != null ? Name.GetHashCode() : 0);
        }

        /// <summary>
        /// Returns Name, so formatting or concatenating a tag as text shows its Name, not its Id.
        /// The result is null when the tag was built with a null name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// The predefined tags start here and are created once when the type is first used. Each
        /// has IsDefault true and type General unless its constructor call says otherwise. Tags
        /// read back by a serializer are new objects, so code that checks a tag's identity should
        /// call Equals rather than compare references.
        /// </summary>
        public static ElementTag PatientTable = new ElementTag("9pbbaa61-a91d-4399-a3f4-df29117d2d59", "PatientTable", true);
        public static ElementTag PatientId = new ElementTag("90bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientId", true);
        public static ElementTag PatientName = new ElementTag("91bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientName", true);
        public static ElementTag PatientAge = new ElementTag("92bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientAge", true);
        public static ElementTag PatientGender = new ElementTag("93bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientGender", true);
        public static ElementTag PatientPhoneNumber = new ElementTag("94bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientPhoneNumber", true);
        public static ElementTag PatientExamDate = new ElementTag("95bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientExamDate", true);
        public static ElementTag PatientInspectionItems = new ElementTag("96baa61-a91d-4399-a3f4-df29117d2d59", "PatientInspectionItems", true);
        public static ElementTag PatientLMP = new ElementTag("97baa61-a91d-4399-a3f4-df29117d2d59", "PatientLMP", true);
        public static ElementTag PatientGA = new ElementTag("98bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientGA", true);
        public static ElementTag PatientEDD = new ElementTag("99bbaa61-a91d-4399-a3f4-df29117d2d59", "PatientEDD", true);
        public static ElementTag PatientPerfPhysician = new ElementTag("9abbaa61-a91d-4399-a3f4-df29117d2d59", "PatientPerfPhysician", true);
        public static ElementTag PatientInspectionSite = new ElementTag("9bbbaa61-a91d-4399-a3f4-df29117d2d59", "PatientInspectionSite", true);
        /// <summary>
        /// DiseaseName and Conclusion reuse PatientInspectionSite's Id string. Because Equals also
        /// compares Name, these three still count as three distinct tags.
        /// </summary>
        public static ElementTag DiseaseName = new ElementTag("9bbbaa61-a91d-4399-a3f4-df29117d2d59", "DiseaseName", true);
        public static ElementTag Conclusion = new ElementTag("9bbbaa61-a91d-4399-a3f4-df29117d2d59", "Conclusion", true);
        public static ElementTag PatientExaminationWay = new ElementTag("9cbbaa61-a91d-4399-a3f4-df29117d2d59", "PatientExaminationWay", true);
        /// <summary>
        /// ReportDescription and ReportSummary are the only predefined tags given
        /// ElementTagType.DiagnosticEntry; every other one here takes the General default.
        /// </summary>
        public static ElementTag ReportDescription = new ElementTag("9dbbaa61-a91d-4399-a3f4-df29117d2d59", "ReportDescription", true, ElementTagType.DiagnosticEntry);
        public static ElementTag ReportSummary = new ElementTag("9ebbaa61-a91d-4399-a3f4-df29117d2d59", "ReportSummary", true, ElementTagType.DiagnosticEntry);
        public static ElementTag DescriptionOfRemoteConsultationPatients = new ElementTag("d62a4a9c-0ad7-4c56-8b45-c3eff679b45b", "DescriptionOfRemoteConsultationPatients", true);
        public static ElementTag ReportImages = new ElementTag("9fbbaa61-a91d-4399-a3f4-df29117d2d59", "ReportImages", true);
        public static ElementTag DigitalSignature = new ElementTag("53545af1-59b7-41a8-9bd5-bdba1aaf9891", "DigitalSignature", true);
        public static ElementTag ReportOBGraph = new ElementTag("9a0baa61-a91d-4399-a3f4-df29117d2d59", "ReportOBGraph", true);
        public static ElementTag ReportWorkSheet = new ElementTag("9a1baa61-a91d-4399-a3f4-df29117d2d59", "ReportWorkSheet", true);
        public static ElementTag ReportNormalValueTips = new ElementTag("9b1baa61-a91d-4399-a3f4-df29117d2d59", "ReportNormalValueTips", true);
        public static ElementTag PatientCheckNumber = new ElementTag("9a2baa61-a91d-4399-a3f4-df29117d2d59", "PatientCheckNumber", true);
        public static ElementTag PatientApplicationDepartment = new ElementTag("9a3baa61-a91d-4399-a3f4-df29117d2d59", "PatientApplicationDepartment", true);
        public static ElementTag RecordId = new ElementTag("9a4baa61-a91d-4399-a3f4-df29117d2d59", "RecordId", true);
        public static ElementTag ExamId = new ElementTag("9a5baa61-a91d-4399-a3f4-df29117d2d59", "ExamId", true);
        public static ElementTag UpdateTime = new ElementTag("9a6baa61-a91d-4399-a3f4-df29117d2d59", "UpdateTime", true);
        public static ElementTag CreateUserId = new ElementTag("9a7baa61-a91d-4399-a3f4-df29117d2d59", "CreateUserId", true);
        public static ElementTag CreateUserName = new ElementTag("9b7baa61-a91d-4399-a3f4-df29117d2d59", "CreateUserName", true);
        public static ElementTag CreateUserFirstName = new ElementTag("9c7baa61-a91d-4399-a3f4-df29117d2d59", "CreateUserFirstName", true);
        public static ElementTag CreateUserLastName = new ElementTag("9d7baa61-a91d-4399-a3f4-df29117d2d59", "CreateUserLastName", true);
        public static ElementTag CreateUserNickName = new ElementTag("9e7baa61-a91d-4399-a3f4-df29117d2d59", "CreateUserNickName", true);
        public static ElementTag CreateTime = new ElementTag("9a8baa61-a91d-4399-a3f4-df29117d2d59", "CreateTime", true);
        public static ElementTag ReportType = new ElementTag("9a9baa61-a91d-4399-a3f4-df29117d2d59", "ReportType", true);
        public static ElementTag PatientBirthday = new ElementTag("9aabaa61-a91d-4399-a3f4-df29117d2d59", "PatientBirthday", true);
        public static ElementTag PatientDeviceNumber = new ElementTag("1abbaa61-a91d-4399-a3f4-df29117d2d59", "PatientDeviceNumber", true);
        public static ElementTag PatientOutpatientNumber = new ElementTag("2abbaa61-a91d-4399-a3f4-df29117d2d59", "PatientOutpatientNumber", true);
        public static ElementTag PatientUltrasonicNumber = new ElementTag("3abbaa61-a91d-4399-a3f4-df29117d2d59", "PatientUltrasonicNumber", true);
        public static ElementTag ReportTime = new ElementTag("4abbaa61-a91d-4399-a3f4-df29117d2d59", "ReportTime", true);
        public static ElementTag ConsultationNumber = new ElementTag("1acgaa61-a91d-4397-a3f4-df29144d2d55", "ConsultationNumber", true);
        public static ElementTag ReportPhysician = new ElementTag("5abbaa61-a91d-4399-a3f4-df29117d2d59", "ReportPhysician", true);
        public static ElementTag InspectionPhysician = new ElementTag("6abbaa61-a91d-4399-a3f4-df29117d2d59", "InspectionPhysician", true);
        public static ElementTag ScanPhysician = new ElementTag("26f81427-613d-456a-8a45-7af401d6943a", "ScanPhysician", true);
        public static ElementTag OrganizationInformation = new ElementTag("7382eee6-9b1b-498d-af26-e22ce26a0325", "OrganizationInformation", true);
        public static ElementTag HospitalName = new ElementTag("7abbaa61-a91d-4399-a3f4-df29117d2d59", "HospitalName", true);
        public static ElementTag HospitalDepartment = new ElementTag("9E4D1A91-44D6-46AE-AF29-34FFCB6A34A9", "HospitalDepartment", true);
        public static ElementTag HospitalAddress = new ElementTag("A8BF19D0-556C-4C32-B5CB-41EA30027505", "HospitalAddress", true);
        public static ElementTag PerformingPhysician = new ElementTag("48EE0F65-B86C-4591-BDAB-14D46EEB4C30", "PerformingPhysician", true);// 执业医⽣生
        public static ElementTag ReferringPhysician = new ElementTag("BD4049E6-6847-46FA-A70E-991533BC67F7", "ReferringPhysician", true);
        public static ElementTag ObInfo = new ElementTag("877FAFEA-4E47-4E76-A93F-10950B9ABA1A", "ObInfo", true);
        public static ElementTag ZScore = new ElementTag("CF8D47A2-B3F0-4BD7-B366-B1B44B63D82A", "ZScore", true);
        public static ElementTag FetalBiophysicalScore = new ElementTag("157017B8-6FC5-4677-9818-605601D907AC", "FetalBiophysicalScore", true);
        public static ElementTag Follicle = new ElementTag("5347554A-084E-40AB-A7D4-941085B61A84", "Follicle", true);
        public static ElementTag AutoFollicle = new ElementTag("B38D4CE8-5B1B-4432-8474-EDF70A3FF6CF", "AutoFollicle", true);
        public static ElementTag AutoFollicleImages = new ElementTag("019EA88D-58F0-4639-809D-A5A524DADFC1", "AutoFollicleImages", true);
        public static ElementTag AutoFollicle3D = new ElementTag("66A8781E-9F2B-42B9-997E-A40BDA3C3728", "AutoFollicle3D", true);
        public static ElementTag AutoFollicle3DImages = new ElementTag("0E696819-AE15-4AC4-81A4-645A2F53F958", "AutoFollicle3DImages", true);
        public static ElementTag AutoOvary = new ElementTag("5195679C-ED36-4C9E-8106-7B1CD9C181C9", "AutoOvary", true);
        public static ElementTag AutoOvaryImages = new ElementTag("DBECDD4C-5080-4EA5-A2A7-1A7A2FCAC2A9", "AutoOvaryImages", true);
        /// <summary>
        /// The field is called Wms but its Name is "WMS". Equals and ToString go by Name, so
        /// matching a tag by text must use the upper-case spelling.
        /// </summary>
        public static ElementTag Wms = new ElementTag("5B810BC6-6101-4F90-83CE-D31BDE97A07B", "WMS", true);
        public static ElementTag StrainRate = new ElementTag("3B466E45-070E-41DF-A00D-D96D5797C85F", "StrainRate", true);
        public static ElementTag ReproSummary = new ElementTag("DFB8A17B-310D-4B14-9F4F-A16E2F500084", "ReproSummary", true);
        public static ElementTag GestationalAgeOriginDescription = new ElementTag("F46A48B1-96BB-475E-8EF7-5CBFF22AAECB", "GestationalAgeOriginDescription", true);
        public static ElementTag GestationalAgeOriginValue = new ElementTag("9569465B-FCCB-4E04-8B6B-D4624224722D", "GestationalAgeOriginValue", true);
        public static ElementTag Owner = new ElementTag("DB1202FB-51DF-4EB7-903A-2F6740CAD74B", "Owner", true);
        public static ElementTag Species = new ElementTag("FC5F7564-B63F-4185-8E1C-FC4BC5046332", "Species", true);
        public static ElementTag Breed = new ElementTag("B7631C99-706A-48D8-A6DF-1C11F90106C9", "Breed", true);
        public static ElementTag FetusA = new ElementTag("4D916526-9947-4EDE-8630-337632A35627", "FetusA", true);
        public static ElementTag FetusB = new ElementTag("B5A2AAE5-4DDB-4945-9515-82DB367B04F2", "FetusB", true);
        public static ElementTag FetusC = new ElementTag("35C22E6B-D15E-43CD-88F9-99AA79C3575D", "FetusC", true);
        public static ElementTag FetusD = new ElementTag("24498307-BB99-458B-8EC0-AC8434DE491D", "FetusD", true);
        public static ElementTag FetusE = new ElementTag("AEC6FDB6-1CD4-4C43-896A-2E914B837545", "FetusE", true);
        public static ElementTag PatientHeight = new ElementTag("9556EA12-CFB3-4AD5-8717-1057D1D5A3EE", "PatientHeight", true);
        public static ElementTag PatientWeight = new ElementTag("0003B8C3-397C-4688-985D-55B757E3855D", "PatientWeight", true);
        public static ElementTag BSA = new ElementTag("5AAC30D9-FCE3-4FD0-998C-3A9E2D54F312", "BSA", true);
        public static ElementTag AB = new ElementTag("EA33699C-E86D-497B-A9A9-B8AFAF4A11C7", "AB", true);
        public static ElementTag Ectopic = new ElementTag("5B2BF3CE-62B2-4BE8-8685-29DB9A62465B", "Ectopic", true);
        public static ElementTag Gravida = new ElementTag("04FA2451-BDD0-45E4-931B-3D01E95123E0", "Gravida", true);
        public static ElementTag Para = new ElementTag("96C987B0-D0C3-445B-BD45-CB10A276E6D7", "Para", true);
        public static ElementTag PSA = new ElementTag("3969C8BE-7715-4423-919E-51D6EBEBFA8E", "PSA", true);
        public static ElementTag PPSACoefficient = new ElementTag("C64CC111-3557-4B29-ACBF-678816235694", "PPSACoefficient", true);
        public static ElementTag BMI = new ElementTag("91D8F2DE-331F-49E5-95C0-1AEF9D566185", "BMI", true);
        public static ElementTag HR = new ElementTag("33D46E3F-A089-4B0A-8D1D-F4C7556BD62D", "HR", true);
        public static ElementTag SBP = new ElementTag("EFB98909-D077-4650-9235-B4C9EA111BA3", "SBP", true);
        public static ElementTag DBP = new ElementTag("BFEE3EE4-E98E-4981-9A55-80761F3903CD", "DBP", true);
        public static ElementTag FetusNumber = new ElementTag("5E0FFEF1-1A67-44D2-BF3D-527F27FCC171", "FetusNumber", true);
        public static ElementTag Operator = new ElementTag("0FC1FC7D-2D87-4C6C-A54B-3033B8DB922B", "Operator", true);// 操作⼈人
        public static ElementTag SecondId = new ElementTag("B57E11C6-1DA4-4119-810D-F823AB42D86D", "SecondId", true);
        public static ElementTag AccessionNumber = new ElementTag("21B58982-52C6-4F79-B9B2-57BD109F42A1", "AccessionNumber", true);
        public static ElementTag PatientUniqueCode = new ElementTag("43D40A8E-16FA-4528-B69D-C160F9B24AD5", "PatientUniqueCode", true);
        public static ElementTag History = new ElementTag("12340A8E-16FA-4528-B69D-C160F9B24AD5", "History", true);
        public static ElementTag PatientPresentation = new ElementTag("CD340A8E-16FA-4321-B69D-C140F9F24AD5", "PatientPresentation", true);
        public static ElementTag PatientInspectionSiteSingle = new ElementTag("CD340A5E-16FA-4321-B79D-C14012F24AD5", "PatientInspectionSiteSingle", true);
        /// <summary>
        /// AIIndexFlag and EditReporttime are the only predefined tags built with IsDefault false.
        /// </summary>
        public static ElementTag AIIndexFlag = new ElementTag("11340A5E-15FA-4321-B79D-C13212F24AD5", "AIIndexFlag", false);
        public static ElementTag EditReporttime = new ElementTag("2340A5E-16FA-4321-B79D-C14412F24AD5", "EditReporttime", false);
        public static ElementTag ContactAddress = new ElementTag("A2340A5E-16FA-4321-B79D-C14412F24AD5", "ContactAddress", true);
        public static ElementTag PatientSource = new ElementTag("B2340A5E-16FA-4321-B79D-C14412F24AD5", "PatientSource", true);
        public static ElementTag ADNumber = new ElementTag("C2340A5E-16FA-4321-B79D-C14412F24AD5", "ADNumber", true);
        public static ElementTag BedNumber = new ElementTag("D2340A5E-16FA-4321-B79D-C14412F24AD5", "BedNumber", true);
        public static ElementTag ExamType = new ElementTag("E2340A5E-16FA-4321-B79D-C14412F24AD5", "ExamType", true);
        public static ElementTag InspectionDepartment = new ElementTag("F2340A5E-16FA-4321-B79D-C14412F24AD5", "InspectionDepartment", true);
        public static ElementTag LeftTumor = new ElementTag("F4340A5E-16FA-4521-B79D-C14412F24AD5", "LeftTumor", true);
        public static ElementTag RightTumor = new ElementTag("F4340A5E-16FA-A321-B79D-C14412F24AD5", "RightTumor", true);
        public static ElementTag ApplyForHospital = new ElementTag("d02481bc-c9fb-4514-a757-1b6cf1528186", "ApplyForHospital", true);
        public static ElementTag ConsultationHospital = new ElementTag("53a84c3d-a374-4902-aba3-f226a4e8d01a", "ConsultationHospital", true);

        /// <summary>
        /// Must stay below FetusA to FetusE. Static field initializers run in textual order, so a
        /// list built above them would hold nulls. The two lists below copy this one when they are
        /// created, so adding to FetusTags later does not change them.
        /// </summary>
        public static List<ElementTag> FetusTags = new List<ElementTag>
        {
            FetusA, FetusB, FetusC, FetusD, FetusE
        };


        /// <summary>
        /// Copies the five fetus tags, then the collection initializer appends the listed tags with
        /// List.Add, giving 17 entries in this order. It must stay below FetusTags: above it, the
        /// copy constructor would receive null and throw, failing the type's initialization. It is
        /// exposed as IEnumerable, but the object is a List.
        /// </summary>
        public static IEnumerable<ElementTag> DefaultTableTags = new List<ElementTag>(FetusTags)
        {
            ObInfo,
            ZScore,
            ReportWorkSheet,
            FetalBiophysicalScore,
            Follicle,
            AutoFollicle,
            AutoFollicle3D,
            AutoOvary,
            Wms,
            StrainRate,
            ReproSummary,
            ReportNormalValueTips,
        };
        /// <summary>
        /// Same pattern: the fetus tags come first, then the listed tags are appended in order.
        /// Every DefaultTableTags entry except ReportNormalValueTips also appears here. Tags such
        /// as PatientTable, RecordId, ExamId, CreateTime, AIIndexFlag and EditReporttime are in
        /// neither list.
        /// </summary>
        public static IEnumerable<ElementTag> DefaultTags = new List<ElementTag>(FetusTags)
        {
            HospitalName,
            PatientId,
            PatientName,
            PatientAge,
            PatientGender,
            PatientPhoneNumber,
            PatientGA,
            PatientEDD,
            PatientLMP,
            PatientExamDate,
            PatientInspectionItems,
            PatientInspectionSite,
            DiseaseName,
            Conclusion,
            PatientExaminationWay,
            PatientCheckNumber,
            PatientApplicationDepartment,
            PatientPerfPhysician,
            PatientDeviceNumber,
            PatientOutpatientNumber,
            PatientUltrasonicNumber,
            ReportDescription,
            ReportSummary,
            ReportImages,
            ReportOBGraph,
            ReportWorkSheet,
            PatientBirthday,
            ReportTime,
            ReportPhysician,
            InspectionPhysician,
            HospitalDepartment,
            HospitalAddress,
            ReferringPhysician,
            PerformingPhysician,
            ObInfo,
            ZScore,
            FetalBiophysicalScore,
            Follicle,
            AutoFollicle,
            AutoFollicleImages,
            AutoFollicle3D,
            AutoFollicle3DImages,
            AutoOvary,
            AutoOvaryImages,
            Wms,
            StrainRate,
            ReproSummary,
            GestationalAgeOriginDescription,
            GestationalAgeOriginValue,
            Owner,
            Species,
            Breed,
            PatientHeight,
            PatientWeight,
            BSA,
            AB,
            Ectopic,
            Gravida,
            Para,
            PSA,
            PPSACoefficient,
            BMI,
            HR,
            SBP,
            DBP,
            FetusNumber,
            Operator,
            PatientUniqueCode,
            History,
            PatientPresentation,
            PatientInspectionSiteSingle,
            ConsultationNumber,
            ContactAddress,
            PatientSource,
            ADNumber,
            BedNumber,
            ExamType,
            InspectionDepartment,
            LeftTumor,
            RightTumor,
            ScanPhysician,
            DigitalSignature,
            DescriptionOfRemoteConsultationPatients,
            ApplyForHospital,
            ConsultationHospital,
            OrganizationInformation,
        };
    }
}
