/*
 * Runs the AIS data layer against a MariaDB database: check-in locks, the user and date stamps
 * that MELVILIAContext.SaveChanges writes, status and numbering rules of PSO and case entries,
 * FillBy of case XML, and XML serialization of document classes. AisDb.Use puts the connection
 * string and current user 7 into GeneralConstants statics before each test, and the assertions on
 * CREATE_WHO, CHANGE_WHO and UserId expect that user. The test class sits in the AIS collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MELVILIA.AIS.Constants;
using MELVILIA.AIS.Database;
using SolteTia.Enums;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The MariaDB database melvilia (.ci/mariadb.sh); MELVILIA_CONNSTR overrides the connection string.
    /// </summary>
    internal static class AisDb
    {
        /// <summary>
        /// Must run before any context or CheckIn call, because the tests expect user 7 in the rows
        /// those write.
        /// </summary>
        public static void Use()
        {
            // The environment variable wins whenever it is set; otherwise the local default is
            // used.
            GeneralConstants.ActualConnStr = Environment.GetEnvironmentVariable("MELVILIA_CONNSTR")
                ?? "Server=127.0.0.1;Port=3306;Database=melvilia;User ID=melvilia;Password=melvilia";
            GeneralConstants.CurrentUserId = 7;
        }
    }

    [Collection("AIS")]
    public class DatabaseTests
    {
        /// <summary>
        /// Runs before every test, since xUnit creates a new instance for each one.
        /// </summary>
        public DatabaseTests() => AisDb.Use();

        [Fact]
        public void CheckIn_CreateCheckGetDelete()
        {
            // Target types are used as bare numbers 1 and 2; a lock on one type must not block the
            // other type for the same id.
            var target = (CheckInTargetType)1;
            // A random id above a million keeps this run's lock rows apart from rows an earlier
            // run may have left.
            int id = new Random().Next(1000000, int.MaxValue);
            // CheckCheckIn is true while there is no lock and false once one exists.
            Assert.True(CheckIn.CheckCheckIn(target, id));
            CheckIn.CreateCheckIn(OperationType.Справочник_Классы_документов_удаление_записи, id, target);
            Assert.False(CheckIn.CheckCheckIn(target, id));
            Assert.True(CheckIn.CheckCheckIn((CheckInTargetType)2, id));
            CheckIn lockRow = CheckIn.GetCheckIn(id, target);
            Assert.Equal(7, lockRow.UserId);
            // The lock row keeps the operation it was created for, read back as its numeric value.
            Assert.Equal(802, (int)lockRow.OperationType);
            Assert.Equal("Пользователь  уже выполняет данную операцию.", CheckIn.GetError(target, id));
            // Delete returns true only when a row went away; deleting again returns false.
            Assert.True(CheckIn.DeleteCheckIn(id, target));
            Assert.Null(CheckIn.GetCheckIn(id, target));
            Assert.False(CheckIn.DeleteCheckIn(id, target));
        }

        [Fact]
        public void SaveChanges_StampsChangeOnlyOnModifiedEntries()
        {
            int id;
            // Each step uses its own context, so the values checked later come from the database
            // and not from tracked entities.
            using (var context = new MELVILIAContext(0))
            {
                var item = new DOC_CLASS_CL_ITEM { Code = "1", Name = "Приказ" };
                context.DOC_CLASS_CL_ITEMS.Add(item);
                context.SaveChanges();
                id = item.Id;
            }
            using (var context = new MELVILIAContext(0))
            {
                DOC_CLASS_CL_ITEM read = context.DOC_CLASS_CL_ITEMS.First(x => x.Id == id);
                var other = new DOC_CLASS_CL_ITEM { Code = "2", Name = "Письмо" };
                context.DOC_CLASS_CL_ITEMS.Add(other);
                context.SaveChanges();
                // Saving an added entry must not stamp the unchanged entry read in the same
                // context, while the added one gets CREATE_WHO from the current user.
                Assert.Null(read.CHANGE_WHO);
                Assert.Equal(7, other.CREATE_WHO);

                // Only after a real change does SaveChanges fill CHANGE_WHO and CHANGE_DATE on
                // that entry.
                read.Name = "Распоряжение";
                context.SaveChanges();
            }
            using (var context = new MELVILIAContext(0))
            {
                DOC_CLASS_CL_ITEM changed = context.DOC_CLASS_CL_ITEMS.First(x => x.Id == id);
                Assert.Equal("Распоряжение", changed.Name);
                Assert.Equal(7, changed.CHANGE_WHO);
                Assert.NotNull(changed.CHANGE_DATE);
            }
        }

        [Fact]
        public void PsoSetStatus_RejectedPassesToXmlAndCases()
        {
            var delo = new DELO_LIST_ITEM { DeloXml = new DELO_XML_ITEM() };
            var pso = new PSO_LIST_ITEM { ActualXml = new PSO_XML_ITEM(), Delos = new List<DELO_LIST_ITEM> { delo } };

            // Rejection passes into the PSO's XML and into every case and its case XML.
            pso.SetStatus(PsoStatusKind._210_СтатусПСОвАИСОтклонена);

            Assert.Equal(PsoStatusKind._210_СтатусПСОвАИСОтклонена, pso.ActualXml.Status);
            Assert.Equal(DeloItemStatusKind.СтатусДела_вАИС_Отклонено, delo.Status);
            Assert.Equal(DeloItemStatusKind.СтатусДела_вАИС_Отклонено, delo.DeloXml.Status);
            // A later status that is not a rejection leaves the cases as they were.
            pso.SetStatus(PsoStatusKind._160_АвтОтпрУспешЗавершСлужбой);
            Assert.Equal(DeloItemStatusKind.СтатусДела_вАИС_Отклонено, delo.Status);
        }

        [Fact]
        public void PsoCalculateEndNumber_IsMaxOrNullWhenACaseHasNoNumber()
        {
            var pso = new PSO_LIST_ITEM { Delos = new List<DELO_LIST_ITEM> { new DELO_LIST_ITEM { IndexInInventory = 4 }, new DELO_LIST_ITEM { IndexInInventory = 9 } } };
            // EndDeloNumber is the largest IndexInInventory: 9 out of 4 and 9.
            pso.CalculateEndNumber();
            Assert.Equal(9, pso.EndDeloNumber);

            // One case with no IndexInInventory makes the end number unknown, so it becomes null.
            pso.Delos.Add(new DELO_LIST_ITEM());
            pso.CalculateEndNumber();
            Assert.Null(pso.EndDeloNumber);
        }

        [Fact]
        public void DeloXmlFillBy_CopiesCaseAndDropsTermWithoutStoreAttribute()
        {
            // StoreAttribute None together with StorageTime 10 sets up the case in which the term
            // is dropped.
            var delo = new DELO_LIST_ITEM { ISN = 15, DUE = "0.1.", IndexInInventory = 3, StoreAttribute = StoreAttributeKind.None, StorageTime = 10, EndAkDocsTs = new DateTime(2020, 1, 2) };
            var psoXml = new PSO_XML_ITEM();
            var xml = new DELO_XML_ITEM();

            // The case comes with fund number 42, XML number 2 within the case, and the PSO XML it
            // belongs to.
            xml.FillBy(delo, 42, 2, psoXml);

            Assert.Equal(15, xml.SedIsn);
            Assert.Equal(42, xml.FundNumber);
            Assert.Equal(2, xml.NumberXmlInDelo);
            Assert.Equal(3, xml.IndexInInventory);
            Assert.Null(xml.StorageTime);
            Assert.Same(psoXml, xml.PsoXml);
            Assert.Equal(DeloItemStatusKind.ИдетФормXmlДляДела, xml.Status);
            Assert.Equal(new DateTime(2020, 1, 2), xml.EndAkDocsTs);
            // BeginAkDocsTs is set to the time of the call.
            Assert.True((DateTime.Now - xml.BeginAkDocsTs).TotalMinutes < 1);
            // A second FillBy, now with a normal store attribute, copies the term 10.
            delo.StoreAttribute = StoreAttributeKind.Normal;
            xml.FillBy(delo, 42, 2, psoXml);
            Assert.Equal(10, xml.StorageTime);
        }

        [Fact]
        public void DocClassSer_RoundTripsRecords()
        {
            var source = new DocClassSer { Type = "DOC_CLASS", Dic = new[] { new DOC_CLASS_CL_ITEM { Code = "01", Name = "Приказ", Note = "н" } } };
            var serializer = new XmlSerializer(typeof(DocClassSer));
            var writer = new StringWriter();
            // Serializes into a string, then reads that string back with the same serializer.
            serializer.Serialize(writer, source);

            var back = (DocClassSer)serializer.Deserialize(new StringReader(writer.ToString()));

            // The array is written under a Data element, with one Record element for each item.
            Assert.Contains("<Data>", writer.ToString());
            Assert.Contains("<Record>", writer.ToString());
            Assert.Equal("DOC_CLASS", back.Type);
            // SEDCode is derived after the round trip from Code 01, with the prefix кд. in front.
            Assert.Equal("кд.01", back.Dic.Single().SEDCode);
            Assert.Equal("Приказ", back.Dic[0].Name);
        }
    }
}
