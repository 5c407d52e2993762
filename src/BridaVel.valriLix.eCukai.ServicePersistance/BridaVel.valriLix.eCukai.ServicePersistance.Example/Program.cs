/*
 * Console tool that looks up one property-tax record by IC number ("kp") or by account number
 * ("akaun") through ECukaiServicePersistance, then prints it twice: once as a Tax and once as a
 * TaxInformation. Each Print overload is picked by the static type of the lookup result, and each
 * prints a "no record found" line instead when given null.
 */
using System;
using PRIROVEL.ValriLix.Domain;

namespace BridaVel.valriLix.eCukai.ServicePersistance.Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Exactly two arguments are needed, and the mode is compared case-sensitively, so "KP
            // 800101105555" or a third argument prints the usage and does no lookup.
            if (args.Length != 2 || (args[0] != "kp" && args[0] != "akaun"))
            {
                Console.WriteLine("Usage: kp <IC no.> | akaun <account no.>");
                return;
            }

            // One instance serves both lookups, and args[1] is passed to them unchanged.
            ECukaiServicePersistance persistance = new ECukaiServicePersistance();
            if (args[0] == "kp")
            {
                Print(persistance.GetTaxByICNO(args[1]));
                Print(persistance.GetTaxInformationByICNo(args[1]));
            }
            else
            {
                Print(persistance.GetTaxByTaxNo(args[1]));
                Print(persistance.GetTaxInformationByTaxNo(args[1]));
            }
        }

        private static void Print(Tax tax)
        {
            if (tax == null)
            {
                Console.WriteLine("Tax: no record found.");
                return;
            }
            // The strings are joined with "+", so a null property prints as empty text rather than
            // failing.
            Console.WriteLine("Tax: account " + tax.AccountNo + ", owner " + tax.OwnerName);
            Console.WriteLine("  property: " + tax.PropertyNo + ", " + tax.PropertyAddress1 + ", " + tax.PropertyAddress2 + ", " + tax.Postcode + " " + tax.PropertyAddress3);
            // Total and Amount are doubles, so an empty amount prints as "NaN", while the decimal
            // charges print "0". The "/" in the date format becomes the current culture's date
            // separator, and an unset date prints as 01/01/0001.
            Console.WriteLine("  total " + tax.Total + ", current tax " + tax.Amount + ", late charge " + tax.CajLewat + ", arrears " + tax.TunggakanSemasa + ", bill date " + tax.BillDate.ToString("dd/MM/yyyy"));
        }

        private static void Print(TaxInformation info)
        {
            if (info == null)
            {
                Console.WriteLine("TaxInformation: no record found.");
                return;
            }
            Console.WriteLine("TaxInformation: account " + info.NoAkaun + ", owner " + info.NamaPemilik);
            Console.WriteLine("  property: " + info.NoLot + ", " + info.AlamatHarta1 + ", " + info.AlamatHarta2 + ", " + info.AlamatHartaPoskod + " " + info.AlamatHarta3);
            Console.WriteLine("  total " + info.JumlahKeseluruhan + ", current tax " + info.CukaiSemasa + ", bill date " + info.TarikhBil.ToString("dd/MM/yyyy"));
            // The tests expect Pengurangan to be CukaiSetahun less CukaiCapping, for example
            // 460.90 - 440.00 = 20.90.
            Console.WriteLine("  CukaiSetahun " + info.CukaiSetahun + ", CukaiCapping " + info.CukaiCapping + ", Pengurangan " + info.Pengurangan);
        }
    }
}
