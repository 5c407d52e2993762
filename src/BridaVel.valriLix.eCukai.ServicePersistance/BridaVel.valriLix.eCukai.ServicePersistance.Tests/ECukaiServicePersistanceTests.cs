using System;
using PRIROVEL.ValriLix.Domain;
using Xunit;

namespace BridaVel.valriLix.eCukai.ServicePersistance.Tests
{
    public class ECukaiServicePersistanceTests : IClassFixture<ECukaiServerFixture>
    {
        [Fact]
        public void GetTaxByICNO_ReturnsTheTaxOfTheRecordWithThatIcNo()
        {
            Tax tax = new ECukaiServicePersistance().GetTaxByICNO("800101105555");

            Assert.Equal("A0012345", tax.AccountNo);
            Assert.Equal("AHMAD BIN ABDULLAH", tax.OwnerName);
            Assert.Equal("JALAN BERINGIN 3", tax.PropertyAddress1);
            // Total and Amount are doubles, and the expected values are compared exactly.
            Assert.Equal(245.50, tax.Total);
            Assert.Equal(230.45, tax.Amount);
            Assert.Equal(10.00M, tax.CajLewat);
            Assert.Equal(new DateTime(2026, 1, 15), tax.BillDate);
        }

        /// <summary>
        /// The owner of B0067890 has an "&amp;" in the name, and the whole name must come back
        /// rather than being cut at the ampersand.
        /// </summary>
        [Fact]
        public void GetTaxByTaxNo_ReturnsTheTaxOfThatAccount_WithAnAmpersandInTheNameWhole()
        {
            Tax tax = new ECukaiServicePersistance().GetTaxByTaxNo("B0067890");

            Assert.Equal("201001012345", tax.IcNo);
            Assert.Equal("SYARIKAT A & B SDN BHD", tax.OwnerName);
            Assert.Equal(1530.00, tax.Total);
            Assert.Equal(300.00M, tax.TunggakanSemasa);
            Assert.Equal(50.00M, tax.BayaranLebih);
            Assert.Equal(new DateTime(2026, 7, 1), tax.BillDate);
        }

        [Fact]
        public void GetTaxInformationByTaxNo_TrimsTheAccountNo_AndGivesPenguranganAsCukaiSetahunLessCukaiCapping()
        {
            // The leading and trailing spaces must not stop the lookup from finding A0012345.
            TaxInformation info = new ECukaiServicePersistance().GetTaxInformationByTaxNo("  A0012345 ");

            Assert.Equal("800101105555", info.NoKadPengenalan);
            Assert.Equal("NO 12, JALAN BERINGIN 3", info.Alamat1);
            Assert.Equal(245.50M, info.JumlahKeseluruhan);
            Assert.Equal(460.90M, info.CukaiSetahun);
            Assert.Equal(440.00M, info.CukaiCapping);
            // 460.90 - 440.00 = 20.90 is the rule given in the test name.
            Assert.Equal(20.90M, info.Pengurangan);
            Assert.Equal(new DateTime(2026, 1, 15), info.TarikhBil);
        }

        [Fact]
        public void GetTaxInformationByICNo_ReturnsTheInformationOfTheRecordWithThatIcNo()
        {
            TaxInformation info = new ECukaiServicePersistance().GetTaxInformationByICNo("201001012345");

            Assert.Equal("B0067890", info.NoAkaun);
            Assert.Equal("SYARIKAT A & B SDN BHD", info.NamaPemilik);
            Assert.Equal("LOT 8, JALAN PERDANA 8", info.Alamat1);
            Assert.Equal(1250.00M, info.CukaiSemasa);
            Assert.Equal(2500.00M, info.CukaiSetahun);
            // By that same rule, 2500.00 less the capping gives 100.00, so this record's
            // CukaiCapping must be 2400.00.
            Assert.Equal(100.00M, info.Pengurangan);
            Assert.Equal(new DateTime(2026, 7, 1), info.TarikhBil);
        }

        [Fact]
        public void GetTaxByICNO_TakesOutDashesAndSpaces_AndGivesNullForAnEmptyIcNo()
        {
            ECukaiServicePersistance persistance = new ECukaiServicePersistance();

            // " 800101-10-5555 " has to be reduced to 800101105555 to match the record.
            Assert.Equal("A0012345", persistance.GetTaxByICNO(" 800101-10-5555 ").AccountNo);
            // An empty IC number gives null instead of matching some record.
            Assert.Null(persistance.GetTaxByICNO(string.Empty));
        }

        [Fact]
        public void AnIcNoOrAccountNoThatNoRecordHolds_GivesNull()
        {
            ECukaiServicePersistance persistance = new ECukaiServicePersistance();

            // Keys that no record holds must give null from all four lookups, not throw.
            Assert.Null(persistance.GetTaxByICNO("999999999999"));
            Assert.Null(persistance.GetTaxByTaxNo("Z0000000"));
            Assert.Null(persistance.GetTaxInformationByTaxNo("Z0000000"));
            Assert.Null(persistance.GetTaxInformationByICNo("999999999999"));
        }

        [Fact]
        public void EmptyAmounts_GiveNaNAndZero_AndLeaveTheBillDateUnset()
        {
            ECukaiServicePersistance persistance = new ECukaiServicePersistance();
            // C0011111 is the record whose amount and date fields are empty.
            Tax tax = persistance.GetTaxByTaxNo("C0011111");
            TaxInformation info = persistance.GetTaxInformationByTaxNo("C0011111");

            // The empty amounts give NaN in the double properties of Tax, 0 in the decimal ones,
            // and default(DateTime) for both bill dates.
            Assert.True(double.IsNaN(tax.Total));
            Assert.True(double.IsNaN(tax.Amount));
            Assert.Equal(0M, tax.CajLewat);
            Assert.Equal(0M, tax.TunggakanSemasa);
            Assert.Equal(default(DateTime), tax.BillDate);
            Assert.Equal(0M, info.JumlahKeseluruhan);
            Assert.Equal(0M, info.CukaiSemasa);
            Assert.Equal(0M, info.BayaranLebih);
            Assert.Equal(default(DateTime), info.TarikhBil);
        }
    }
}
