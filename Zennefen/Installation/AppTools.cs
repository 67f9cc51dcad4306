/*
 * Scans the local machine registry to find which of the applications in a fixed template table are
 * installed, and answers questions about that set and about the program a COM ProgID launches. The
 * constructor walks the template list once. It turns each template into zero or more initialized
 * clones and stores them in a public dictionary keyed by internal name. The instance helper
 * methods only read that dictionary, so their answers reflect the registry as it was when the
 * object was built. The two static methods do not use instance state; GetActiveVersion calls
 * GetActiveVersionPath and reads the file version of the executable it returns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace Zennefen.Installation
{
	/// <summary>
	/// Builds its registry-derived dictionary in the constructor, so each new instance reads the
	/// registry again; the two template lists are instance fields and are not shared between
	/// instances.
	/// </summary>
	public class AppTools
	{
		#region Templates

		/// <summary>
		/// These templates are never added to the result as they are. The constructor clones each
		/// one and initializes the clone, so the list itself stays unchanged. Entries whose key or
		/// folder contains "{0}" take the version from a registry subkey name. The order of the
		/// entries sets the order in which they are added to ZennefenAppInfo.
		/// </summary>
		protected List<ZennefenAppInfo> ZennefenAppInfoTempl = new List<ZennefenAppInfo>() {
			new ZennefenAppInfo("COMPOSITE-BEAM", "COMPOSITE-BEAM_{0}_32",	"COMPOSITE-BEAM\\{0}\\32-bit\\", "RSTAB.exe",	Base.PlatformType.x86),
			new ZennefenAppInfo("COMPOSITE-BEAM", "COMPOSITE-BEAM_{0}_64",	"COMPOSITE-BEAM\\{0}\\64-bit\\", "RSTAB64.exe", Base.PlatformType.x64),
			new ZennefenAppInfo("CRANEWAY", "CRANEWAY_{0}_32",				"CRANEWAY\\{0}\\32-bit\\", "RSTAB.exe",			Base.PlatformType.x86),
			new ZennefenAppInfo("CRANEWAY", "CRANEWAY_{0}_64",				"CRANEWAY\\{0}\\64-bit\\", "RSTAB64.exe",		Base.PlatformType.x64),
			new ZennefenAppInfo("PLATE-BUCKLING",	"PLATE-BUCKLING_{0}_32",	"PLATE-BUCKLING\\{0}\\32-bit\\", "RSTAB.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("PLATE-BUCKLING", "PLATE-BUCKLING_{0}_64",	"PLATE-BUCKLING\\{0}\\64-bit\\", "RSTAB64.exe", Base.PlatformType.x64),
			new ZennefenAppInfo("RFEM", "RFEM_2_32",	"RFEM_2.01\\", "RFEM.exe", Base.PlatformType.x86,
				new ProxyStub[] { new ProxyStub("RFEMps.dll", "{8398DB63-7399-485E-981E-D7C161423A8F}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RFEM2.tlb", "{9FDF9A1E-E11C-472F-B07E-A105621E79E4}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RFEM2.Application", "{1BC03A39-B569-404a-86B4-964F71346423}"),
					new CoClass("RFEM2.Structure", "{77560D84-4D66-493e-ACB6-2C879EB54225}"),
					new CoClass("RFEM2.Application2D", "{61F4C85E-B5BE-4832-B259-EE1DFFE86056}"),
					new CoClass("RFEM2.Structure2D", "{C70D7B35-C314-40F0-B662-3270644C5DCB}") }),
			new ZennefenAppInfo("RFEM", "RFEM_3_32",	"RFEM_3.01\\", "RFEM.exe", Base.PlatformType.x86,
				new ProxyStub[] { new ProxyStub("RFEMps.dll", "{2E516836-D5B8-4184-ADC8-6489861AC10F}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RFEM3.tlb", "{6A74CD4B-9D69-440A-9DB1-71D52658C9EA}", Base.PlatformType.x86) }, 
				new CoClass[] {
					new CoClass("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}"),
					new CoClass("RFEM3.Structure", "{1CC5D234-B28F-4432-9552-8E7254E253F4}"),
					new CoClass("RFEM3.Application2D", "{B97F42BF-697F-4AA2-AB09-C17389395B0F}"),
					new CoClass("RFEM3.Structure2D", "{E15FA514-5D95-468A-BB94-2962062280D8}") },
				new Interop[] {
					new Interop("Zennefen.RFEM3.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RFEM3.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RFEM", "RFEM_4_32",	"RFEM_4.01\\", "RFEM.exe", Base.PlatformType.x86,
				new ProxyStub[] { new ProxyStub("RFEMps.dll", "{2E516836-D5B8-4184-ADC8-6489861AC10F}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RFEM3.tlb", "{6A74CD4B-9D69-440A-9DB1-71D52658C9EA}", Base.PlatformType.x86) }, 
				new CoClass[] {
					new CoClass("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}"),
					new CoClass("RFEM3.Structure", "{1CC5D234-B28F-4432-9552-8E7254E253F4}"),
					new CoClass("RFEM3.Application2D", "{B97F42BF-697F-4AA2-AB09-C17389395B0F}"),
					new CoClass("RFEM3.Structure2D", "{E15FA514-5D95-468A-BB94-2962062280D8}") },
				new Interop[] {
					new Interop("Zennefen.RFEM3.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RFEM3.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RFEM", "RFEM_{0}_32",		"RFEM\\{0}\\32-bit\\", "RFEM.exe",	Base.PlatformType.x86, 
				new ProxyStub[] { new ProxyStub("RFEM5.dll", "{60FF1A53-815C-4783-BEF1-C6CBB517172C}", Base.PlatformType.x86) },
				new TypeLibrary[] { 
					new TypeLibrary("RFEM3.tlb", "{6A74CD4B-9D69-440A-9DB1-71D52658C9EA}", Base.PlatformType.x86),
					new TypeLibrary("RFEM5.dll", "{5A027F61-50D6-4979-B4FB-A80F4B9FD2C3}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}"),
					new CoClass("RFEM3.Structure", "{1CC5D234-B28F-4432-9552-8E7254E253F4}"),
					new CoClass("RFEM3.Application2D", "{B97F42BF-697F-4AA2-AB09-C17389395B0F}"),
					new CoClass("RFEM3.Structure2D", "{E15FA514-5D95-468A-BB94-2962062280D8}"),
					new CoClass("RFEM5.Application", "{5C397AC7-A317-4EE3-887C-0416236A44B1}"),
					new CoClass("RFEM5.Model", "{5C747CF8-0B2F-4C05-92DD-6D9A42201839}"),
					new CoClass("RFEM5.Application2D", "{5F8693B4-5137-4247-940B-380301A8EF29}"),
					new CoClass("RFEM5.Model2D", "{5B2771F9-F01F-4D75-AC90-D9A69FA47D95}") },
				new Interop[] {
					new Interop("Zennefen.RFEM5.dll", Base.PlatformType.x86), }),
			new ZennefenAppInfo("RFEM", "RFEM_{0}_64",		"RFEM\\{0}\\64-bit\\", "RFEM64.exe",	Base.PlatformType.x64, 
				new ProxyStub[] {
					new ProxyStub("RFEM5.dll", "{60FF1A53-815C-4783-BEF1-C6CBB517172C}", Base.PlatformType.x86),
					new ProxyStub("RFEM5_64.dll", "{60FF1A53-815C-4783-BEF1-C6CBB517172C}", Base.PlatformType.x64) },
				new TypeLibrary[] { 
					new TypeLibrary("RFEM3.tlb", "{6A74CD4B-9D69-440A-9DB1-71D52658C9EA}", Base.PlatformType.x86),
					new TypeLibrary("RFEM3_64.tlb", "{6A74CD4B-9D69-440A-9DB1-71D52658C9EA}", Base.PlatformType.x64),
					new TypeLibrary("RFEM5.dll", "{5A027F61-50D6-4979-B4FB-A80F4B9FD2C3}", Base.PlatformType.x86),
					new TypeLibrary("RFEM5_64.dll", "{5A027F61-50D6-4979-B4FB-A80F4B9FD2C3}", Base.PlatformType.x64) },
				new CoClass[] {
					new CoClass("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}"),
					new CoClass("RFEM3.Structure", "{1CC5D234-B28F-4432-9552-8E7254E253F4}"),
					new CoClass("RFEM3.Application2D", "{B97F42BF-697F-4AA2-AB09-C17389395B0F}"),
					new CoClass("RFEM3.Structure2D", "{E15FA514-5D95-468A-BB94-2962062280D8}"),
					new CoClass("RFEM5.Application", "{5C397AC7-A317-4EE3-887C-0416236A44B1}"),
					new CoClass("RFEM5.Model", "{5C747CF8-0B2F-4C05-92DD-6D9A42201839}"),
					new CoClass("RFEM5.Application2D", "{5F8693B4-5137-4247-940B-380301A8EF29}"),
					new CoClass("RFEM5.Model2D", "{5B2771F9-F01F-4D75-AC90-D9A69FA47D95}") },
				new Interop[] {
					new Interop("Zennefen.RFEM5.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RFEM5.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RSTAB", "RSTAB_5_32",		"RSTAB", "RSTAB.exe", Base.PlatformType.x86, 
				new ProxyStub[] { new ProxyStub("RSTABps.dll", "{0509CA0A-D8DD-441E-86C4-8E9D5B7E57DC}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RSTAB.tlb", "{F2AEC30F-70CB-4A93-8148-327E3A69C67F}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RSTAB.Application", "{9887F4EE-2496-478a-9F1B-8D814B7CF7A3}"),
					new CoClass("RSTAB.Position", "{24E07D92-CFF4-4b75-83F8-2745125C2C0D}"),
					new CoClass("RSTAB.Application2D", "{2AE3CD81-8162-4783-A9A8-08CA2FDAE1A0}"),
					new CoClass("RSTAB.Position2D", "{0F00248D-F6F4-49D3-AD94-A024CF19CC97}") }),
			new ZennefenAppInfo("RSTAB", "RSTAB_6_32",		"RSTAB6", "RSTAB.exe", Base.PlatformType.x86,
				new ProxyStub[] { new ProxyStub("RSTAB6ps.dll", "{F7CCDE60-BC3A-4850-9F7F-89A10905727D}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RSTAB6.tlb", "{68320757-E04D-4316-B62D-A4A271F86200}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RSTAB6.Application", "{22C5CD31-F2CE-4a71-9D28-D3923C744938}"),
					new CoClass("RSTAB6.Structure", "{C9FA78F4-9F4A-41a4-846D-C0B914D23313}"),
					new CoClass("RSTAB6.Application2D", "{8A3B4E6A-37A1-42C5-9AD2-1270B9EE1131}"),
					new CoClass("RSTAB6.Structure2D", "{93DAAE98-0F9B-45EF-9101-EBD44E5673F6}") },
				new Interop[] {
					new Interop("Zennefen.RSTAB6.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RSTAB6.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RSTAB", "RSTAB_7_32",		"RSTAB7", "RSTAB.exe", Base.PlatformType.x86,
				new ProxyStub[] { new ProxyStub("RSTAB6ps.dll", "{4FECE01D-7D30-4850-BAF6-330FEA6E6210}", Base.PlatformType.x86) },
				new TypeLibrary[] { new TypeLibrary("RSTAB6.tlb", "{68320757-E04D-4316-B62D-A4A271F86200}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RSTAB6.Application", "{22C5CD31-F2CE-4a71-9D28-D3923C744938}"),
					new CoClass("RSTAB6.Structure", "{C9FA78F4-9F4A-41a4-846D-C0B914D23313}"),
					new CoClass("RSTAB6.Application2D", "{8A3B4E6A-37A1-42C5-9AD2-1270B9EE1131}"),
					new CoClass("RSTAB6.Structure2D", "{93DAAE98-0F9B-45EF-9101-EBD44E5673F6}") },
				new Interop[] {
					new Interop("Zennefen.RSTAB6.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RSTAB6.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RSTAB", "RSTAB_{0}_32",		"RSTAB\\{0}\\32-bit\\", "RSTAB.exe", Base.PlatformType.x86, 
				new ProxyStub[] { new ProxyStub("RSTAB8.dll", "{6afe809e-3c86-4aa3-9434-46959e3d4040}", Base.PlatformType.x86) },
				new TypeLibrary[] { 
					new TypeLibrary("RSTAB6.tlb", "{68320757-E04D-4316-B62D-A4A271F86200}", Base.PlatformType.x86),
					new TypeLibrary("RSTAB8.dll", "{883F2657-F6B8-4F71-83AE-4CD69EF54153}", Base.PlatformType.x86) },
				new CoClass[] {
					new CoClass("RSTAB6.Application", "{22C5CD31-F2CE-4a71-9D28-D3923C744938}"),
					new CoClass("RSTAB6.Structure", "{C9FA78F4-9F4A-41a4-846D-C0B914D23313}"),
					new CoClass("RSTAB6.Application2D", "{8A3B4E6A-37A1-42C5-9AD2-1270B9EE1131}"),
					new CoClass("RSTAB6.Structure2D", "{93DAAE98-0F9B-45EF-9101-EBD44E5673F6}"),
					new CoClass("RSTAB8.Application", "{8B052A48-5450-4473-A480-299B2C92270E}"),
					new CoClass("RSTAB8.Model", "{85E9B080-56A7-441F-883E-AB22AAB321EB}"),
					new CoClass("RSTAB8.Application2D", "{847D7DF1-48AB-49D2-BEC3-03C550268C13}"),
					new CoClass("RSTAB8.Model2D", "{8EC202F9-ED7A-4CC0-915F-3C289870BBC6}") },
				new Interop[] {
					new Interop("Zennefen.RSTAB8.dll", Base.PlatformType.x86) }),
			new ZennefenAppInfo("RSTAB", "RSTAB_{0}_64",		"RSTAB\\{0}\\64-bit\\", "RSTAB64.exe", Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("RSTAB8.dll", "{6afe809e-3c86-4aa3-9434-46959e3d4040}", Base.PlatformType.x86),
					new ProxyStub("RSTAB8_64.dll", "{6afe809e-3c86-4aa3-9434-46959e3d4040}", Base.PlatformType.x64) },
				new TypeLibrary[] { 
					new TypeLibrary("RSTAB6.tlb", "{68320757-E04D-4316-B62D-A4A271F86200}", Base.PlatformType.x86),
					new TypeLibrary("RSTAB6_64.tlb", "{68320757-E04D-4316-B62D-A4A271F86200}", Base.PlatformType.x64),
					new TypeLibrary("RSTAB8.dll", "{883F2657-F6B8-4F71-83AE-4CD69EF54153}", Base.PlatformType.x86),
					new TypeLibrary("RSTAB8_64.dll", "{883F2657-F6B8-4F71-83AE-4CD69EF54153}", Base.PlatformType.x64) },
				new CoClass[] {
					new CoClass("RSTAB6.Application", "{22C5CD31-F2CE-4a71-9D28-D3923C744938}"),
					new CoClass("RSTAB6.Structure", "{C9FA78F4-9F4A-41a4-846D-C0B914D23313}"),
					new CoClass("RSTAB6.Application2D", "{8A3B4E6A-37A1-42C5-9AD2-1270B9EE1131}"),
					new CoClass("RSTAB6.Structure2D", "{93DAAE98-0F9B-45EF-9101-EBD44E5673F6}"),
					new CoClass("RSTAB8.Application", "{8B052A48-5450-4473-A480-299B2C92270E}"),
					new CoClass("RSTAB8.Model", "{85E9B080-56A7-441F-883E-AB22AAB321EB}"),
					new CoClass("RSTAB8.Application2D", "{847D7DF1-48AB-49D2-BEC3-03C550268C13}"),
					new CoClass("RSTAB8.Model2D", "{8EC202F9-ED7A-4CC0-915F-3C289870BBC6}") },
				new Interop[] {
					new Interop("Zennefen.RSTAB8.dll", Base.PlatformType.x86), 
					new Interop("Zennefen.RSTAB8.dll", Base.PlatformType.x64) }),
			new ZennefenAppInfo("TIMBER", "TIMBER_1_32",		"RX-HOLZ1\\", "RFEM.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("TIMBER", "TIMBER_{0}_32",	"RX-TIMBER\\{0}\\32-bit\\", "RFEM.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("TIMBER", "TIMBER_{0}_64",	"RX-TIMBER\\{0}\\64-bit\\", "RFEM64.exe", Base.PlatformType.x64),
			new ZennefenAppInfo("SHAPE-MASSIVE", "DICKQ",		"DICKQ\\6\\32-bit\\", "Dickq_Alone.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("SHAPE-THIN", "DUENQ_7_32",	"DUENQ\\7\\32-bit\\", "Duenq_Alone.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("SHAPE-THIN", "DUENQ_{0}_32", "DUENQ\\{0}\\32-bit\\", "Duenq.exe", Base.PlatformType.x86),
			new ZennefenAppInfo("SHAPE-THIN", "DUENQ_{0}_64", "DUENQ\\{0}\\64-bit\\", "Duenq64.exe", Base.PlatformType.x64)
		};

		/// <summary>
		/// Holds entries with no key or folder (both null), marked x64, each with an x86 and an x64
		/// proxy stub and type library; within each pair the two entries carry the same GUID
		/// string. The constructor does not scan these, so they are never added to the
		/// ZennefenAppInfo dictionary and are available only through this field.
		/// </summary>
		public List<ZennefenAppInfo> ZennefenModulesInfo = new List<ZennefenAppInfo>() {
			new ZennefenAppInfo("ALUMINIUM", "ALUMINIUM", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("ALUMINIUMps.dll", "{60755FE6-D560-411D-9B8E-1EA8D71563A9}", Base.PlatformType.x86),
					new ProxyStub("ALUMINIUMps_64.dll", "{60755FE6-D560-411D-9B8E-1EA8D71563A9}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("ALUMINIUM.tlb", "{21D45123-1FA8-40a9-A88A-2F4346CA3227}", Base.PlatformType.x86),
					new TypeLibrary("ALUMINIUM_64.tlb", "{21D45123-1FA8-40a9-A88A-2F4346CA3227}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("CONCRETE Members", "CONCRETE Members", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("CONCRETE_Mps.dll", "{8073F4D9-E30E-430B-BEE8-53E7C6C00E18}", Base.PlatformType.x86),
					new ProxyStub("CONCRETE_Mps_64.dll", "{8073F4D9-E30E-430B-BEE8-53E7C6C00E18}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("CONCRETE_M.tlb", "{42C17A3C-4127-4e33-B9DA-783E7FAAE00F}", Base.PlatformType.x86),
					new TypeLibrary("CONCRETE_M_64.tlb", "{42C17A3C-4127-4e33-B9DA-783E7FAAE00F}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("DSTVA", "DSTVA", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("DSTVAps.dll", "{EAE0060A-E60D-4DF9-A14C-41ADC1496DD8}", Base.PlatformType.x86),
					new ProxyStub("DSTVAps_64.dll", "{EAE0060A-E60D-4DF9-A14C-41ADC1496DD8}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("DSTVA.tlb", "{A65175D8-C8A6-4A00-98B5-2A7DAE767E02}", Base.PlatformType.x86),
					new TypeLibrary("DSTVA_64.tlb", "{A65175D8-C8A6-4A00-98B5-2A7DAE767E02}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("DYNAM Pro", "DYNAM Pro", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("DynamProCom.dll", "{37BB5A1B-BB3A-4C5F-BC88-8D8D846C09B3}", Base.PlatformType.x86),
					new ProxyStub("DynamProCom64.dll", "{37BB5A1B-BB3A-4C5F-BC88-8D8D846C09B3}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("DynamProCom.dll", "{A65E69F1-5EF4-4420-9CEF-2C660836C033}", Base.PlatformType.x86),
					new TypeLibrary("DynamProCom64.dll", "{A65E69F1-5EF4-4420-9CEF-2C660836C033}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("STEEL EC3", "STEEL EC3", null, null, Base.PlatformType.x64,
				new ProxyStub[] { 
					new ProxyStub("STEEL_EC3ps.dll", "{CFEE4255-5E7D-4AA3-BB16-59429E51E771}", Base.PlatformType.x86),
					new ProxyStub("STEEL_EC3ps_64.dll", "{CFEE4255-5E7D-4AA3-BB16-59429E51E771}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("STEEL_EC3.tlb", "{5B8C050B-0073-4b02-B67D-6E5793A37887}", Base.PlatformType.x86),
					new TypeLibrary("STEEL_EC3_64.tlb", "{5B8C050B-0073-4b02-B67D-6E5793A37887}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("STEEL Members", "STEEL Members", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("STEELMps.dll", "{52F93910-4ECB-41A8-BFF1-C6BBBEF86CD8}", Base.PlatformType.x86),
					new ProxyStub("STEELMps_64.dll", "{52F93910-4ECB-41A8-BFF1-C6BBBEF86CD8}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("STEELM.tlb", "{AD0FA304-B009-4BFA-AB01-B59BCD2F582F}", Base.PlatformType.x86),
					new TypeLibrary("STEELM_64.tlb", "{AD0FA304-B009-4BFA-AB01-B59BCD2F582F}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("TIMBER Pro", "TIMBER Pro", null, null, Base.PlatformType.x64,
				new ProxyStub[] { 
					new ProxyStub("TimberProCom.dll", "{8FE98D1F-1D79-4AEC-92EF-345DA34C1A66}", Base.PlatformType.x86),
					new ProxyStub("TimberProCom64.dll", "{8FE98D1F-1D79-4AEC-92EF-345DA34C1A66}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("TimberProCom.dll", "{7CF34332-C4A0-4457-9206-2557C4E953DD}", Base.PlatformType.x86),
					new TypeLibrary("TimberProCom64.dll", "{7CF34332-C4A0-4457-9206-2557C4E953DD}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RF-CONCRETE Surfaces", "RF-CONCRETE Surfaces", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("RF_CONCRETE_Sps.dll", "{5ACF8159-720B-4B96-92AE-D5017F6EEF9C}", Base.PlatformType.x86),
					new ProxyStub("RF_CONCRETE_Sps_64.dll", "{5ACF8159-720B-4B96-92AE-D5017F6EEF9C}", Base.PlatformType.x64) },
				new TypeLibrary[] { 
					new TypeLibrary("RF_CONCRETE_S.tlb", "{6D2403E1-F4D7-441E-BD7F-FCD8F42040C3}", Base.PlatformType.x86),
					new TypeLibrary("RF_CONCRETE_S_64.tlb", "{6D2403E1-F4D7-441E-BD7F-FCD8F42040C3}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RF-DYNAM", "RF-DYNAM", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("RF_DYNAMps.dll", "{6BFB91DD-1832-4B12-A4A1-D236967BF686}", Base.PlatformType.x86),
					new ProxyStub("RF_DYNAMps_64.dll", "{6BFB91DD-1832-4B12-A4A1-D236967BF686}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("RF_DYNAM.tlb", "{163C31D0-9830-472d-B0DE-C6EEB23A289F}", Base.PlatformType.x86),
					new TypeLibrary("RF_DYNAM_64.tlb", "{163C31D0-9830-472d-B0DE-C6EEB23A289F}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RF-STABILITY", "RF-STABILITY", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("RF_STABILITYps.dll", "{594CBB3F-59F3-4F19-A5C9-714A744E69B8}", Base.PlatformType.x86),
					new ProxyStub("RF_STABILITYps_64.dll", "{594CBB3F-59F3-4F19-A5C9-714A744E69B8}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("RF_STABILITY.tlb", "{016622B5-F904-41f5-9B6B-E86443191656}", Base.PlatformType.x86),
					new TypeLibrary("RF_STABILITY_64.tlb", "{016622B5-F904-41f5-9B6B-E86443191656}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RF-STEEL Surfaces", "RF-STEEL Surfaces", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("SteelSurfacesCom.dll", "{2AC5CC17-782E-4783-AD3F-704E4B4D840D}", Base.PlatformType.x86),
					new ProxyStub("SteelSurfacesCom64.dll", "{2AC5CC17-782E-4783-AD3F-704E4B4D840D}", Base.PlatformType.x64) },
				new TypeLibrary[] {
					new TypeLibrary("SteelSurfacesCom.dll", "{C627C7FA-0A6D-489f-83D4-BCE8555E46D2}", Base.PlatformType.x86),
					new TypeLibrary("SteelSurfacesCom64.dll", "{C627C7FA-0A6D-489f-83D4-BCE8555E46D2}", Base.PlatformType.x64) }),
			new ZennefenAppInfo("RS-DYNAM", "RS-DYNAM", null, null, Base.PlatformType.x64,
				new ProxyStub[] {
					new ProxyStub("RS_DYNAMps.dll", "{1B8D8F09-EBC8-47BD-8BDB-25CEAFFD8DEC}", Base.PlatformType.x86),
					new ProxyStub("RS_DYNAMps_64.dll", "{1B8D8F09-EBC8-47BD-8BDB-25CEAFFD8DEC}", Base.PlatformType.x64)  },
				new TypeLibrary[] {
					new TypeLibrary("RS_DYNAM.tlb", "{112451B3-F5C3-48b2-9BFB-8EF7AFD6B12D}", Base.PlatformType.x86),
					new TypeLibrary("RS_DYNAM_64.tlb", "{112451B3-F5C3-48b2-9BFB-8EF7AFD6B12D}", Base.PlatformType.x64) })
		};

		#endregion

		/// <summary>
		/// Is keyed by each added clone's InternalName and filled only by the constructor; the
		/// field shares its element type's name, and C# resolves each use by context, so
		/// "ZennefenAppInfo info" in a foreach names the type while "ZennefenAppInfo.Add" names
		/// this field.
		/// </summary>
		public Dictionary<string, ZennefenAppInfo> ZennefenAppInfo = new Dictionary<string, ZennefenAppInfo>();

		/// <summary>
		/// Fills the dictionary in template order, following one of two paths per template, and
		/// keeps a clone only when its Initialize call returns true. Because Dictionary.Add throws
		/// on a repeated key, any two clones that initialize successfully must have different
		/// InternalName values, or construction fails with an ArgumentException part way through.
		/// </summary>
		public AppTools()
		{
			// Recognize ZennefenAppInfo in Registry
			foreach (ZennefenAppInfo info in ZennefenAppInfoTempl)
			{
				// Parametrized entries can match several installed versions, one per registry
				// subkey, so they yield zero, one or many clones.
				if (info.Parametrized)
				{
					// Keeps the text before the first backslash of RegKeyName; for a key like
					// "RFEM\\{0}\\32-bit\\" that is "RFEM". A parametrized entry must therefore
					// contain a backslash, since IndexOf returns -1 otherwise and Substring then
					// throws.
					string knownKey = info.RegKeyName.Substring(0, info.RegKeyName.IndexOf('\\'));
					// On a 64-bit OS an x86 entry is registered in the 32-bit WOW64 view, so its
					// parent key is looked up under Wow6432Node. Every other combination,
					// including x64 entries on a 32-bit OS, uses the plain Software path.
					if (Base.SystemTools.Platform == Base.PlatformType.x64 && info.Platform == Base.PlatformType.x86)
					{
						// For example, "RFEM" becomes "Software\\Wow6432Node\\Zennefen\\RFEM".
						knownKey = "Software\\Wow6432Node\\Zennefen\\" + knownKey;
					}
					else
					{
						// For example, "RFEM" becomes "Software\\Zennefen\\RFEM".
						knownKey = "Software\\Zennefen\\" + knownKey;
					}

					// Opens the key read-only. A null result means the parent key is absent, and
					// the template then adds nothing.
					RegistryKey root = Registry.LocalMachine.OpenSubKey(knownKey);
					if (root != null)
					{
						// Each subkey name is offered to a fresh clone as a candidate version; a
						// name that Initialize rejects is skipped without affecting the others.
						foreach (string name in root.GetSubKeyNames())
						{
							// A new clone per subkey keeps the template itself unchanged, so the
							// next subkey starts from the same unfilled template.
							ZennefenAppInfo clone = info.Clone() as ZennefenAppInfo;
							// Only clones whose Initialize call returns true reach the dictionary.
							if (clone.Initialize(name))
							{
								// Throws if this InternalName was already added by an earlier
								// template or subkey.
								ZennefenAppInfo.Add(clone.InternalName, clone);
							}
						}
						// Closes the parent key only after all subkeys are processed; an exception
						// from Add skips this call.
						root.Close();
					}
				}
				else
				{
					// A non-parametrized template gives at most one clone, with no registry
					// enumeration here.
					ZennefenAppInfo clone = info.Clone() as ZennefenAppInfo;
					// Passes an empty version name because this entry has no placeholder to fill.
					if (clone.Initialize(string.Empty))
					{
						ZennefenAppInfo.Add(clone.InternalName, clone);
					}
				}
			}
		}

		#region Help methods

		/// <summary>
		/// Returns true as soon as any found entry has an InternalName starting with "RFEM",
		/// compared case-insensitively in the current culture, and a Row of at least 3. If the
		/// dictionary is empty, or no entry matches, it returns false.
		/// </summary>
		public bool IsAnyRFEM3Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RFEM", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 3)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the same test as IsAnyRFEM3Installed but also requires the entry's Platform to
		/// be x86; an x64 match alone gives false.
		/// </summary>
		public bool IsX86RFEM3Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RFEM", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 3 && info.Platform == Base.PlatformType.x86)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the same test as IsAnyRFEM3Installed but also requires the entry's Platform to
		/// be x64.
		/// </summary>
		public bool IsX64RFEM3Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RFEM", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 3 && info.Platform == Base.PlatformType.x64)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true for the first found entry whose InternalName starts with "RSTAB"
		/// (case-insensitive, current culture) and whose Row is at least 6. It returns false when
		/// no entry matches.
		/// </summary>
		public bool IsAnyRSTAB6Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RSTAB", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 6)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the RSTAB test of IsAnyRSTAB6Installed restricted to x86 entries.
		/// </summary>
		public bool IsX86RSTAB6Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RSTAB", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 6 && info.Platform == Base.PlatformType.x86)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the RSTAB test of IsAnyRSTAB6Installed restricted to x64 entries.
		/// </summary>
		public bool IsX64RSTAB6Installed()
		{
			foreach (ZennefenAppInfo info in ZennefenAppInfo.Values)
			{
				if (info.InternalName.StartsWith("RSTAB", StringComparison.CurrentCultureIgnoreCase) && info.Row >= 6 && info.Platform == Base.PlatformType.x64)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves a ProgID to the executable of its local server in three steps: ProgID to CLSID,
		/// CLSID to the LocalServer32 command line, and command line to a file path. It returns an
		/// empty string, never null, when any step finds nothing or the final file does not exist.
		/// </summary>
		public static string GetActiveVersionPath(string progID)
		{
			// Reads HKEY_CLASSES_ROOT\<progID>\CLSID. The default value of that key holds the
			// class ID string.
			RegistryKey key = Registry.ClassesRoot.OpenSubKey(progID + "\\CLSID");
			if (key == null)
			{
				return string.Empty;
			}
			
			// Read CLSID
			string clsid = key.GetValue(string.Empty) as string;
			// Closes the key before reading the next one; only the CLSID string is kept.
			key.Close();

			// An absent or non-string default value gives null from the "as" cast; null and empty
			// both end the lookup.
			if (string.IsNullOrEmpty(clsid))
			{
				return string.Empty;
			}
			
			// Read Server path
			key = null;
			if (Base.SystemTools.Platform == Base.PlatformType.x64)
			{
				// On a 64-bit OS the WOW64 view of the CLSID is read first, so the 32-bit
				// registration of the server wins; a class registered only natively is read below.
				key = Registry.ClassesRoot.OpenSubKey("Wow6432Node\\CLSID\\" + clsid + "\\LocalServer32");
			}
			// Falls back to the native view when the OS is 32-bit or the WOW64 key was absent.
			if (key == null)
			{
				key = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\LocalServer32");
			}
			// No LocalServer32 key means the class is not registered as an out-of-process server
			// in the views that were read.
			if (key == null)
			{
				return string.Empty;
			}
			// Reads the registered command line, which can be quoted and can carry arguments.
			string appPath = key.GetValue(string.Empty) as string;
			key.Close();

			if (string.IsNullOrEmpty(appPath))
			{
				return string.Empty;
			}
			// The registered command line may hold an automation switch. The cut is made where the
			// switch starts, so text after it goes too, and surrounding blanks and quotes are
			// trimmed. For example, "\"C:\\P\\RFEM.exe\" /automation" becomes "C:\\P\\RFEM.exe".
			int switchIndex = appPath.ToLower().IndexOf("/automation");
			// A negative index means no automation switch; the command line is then only trimmed.
			// Other switches are not cut, so a command line with one leaves a path that fails the
			// File.Exists check below.
			if (switchIndex >= 0)
			{
				appPath = appPath.Substring(0, switchIndex);
			}
			// Trim runs first so that spaces left before the cut switch do not shield the closing
			// quote from Trim('"').
			appPath = appPath.Trim().Trim('"');
			// Also returns empty when the cut leaves a relative name or other text that
			// File.Exists cannot find.
			if (!File.Exists(appPath))
			{
				return string.Empty;
			}

			return appPath;
		}

		/// <summary>
		/// Returns the file version of the server executable for a ProgID as dotted text, or an
		/// empty string when no path is found or the file has no version resource.
		/// </summary>
		public static string GetActiveVersion(string progID)
		{
			string appPath = GetActiveVersionPath(progID);
			if (string.IsNullOrEmpty(appPath))
			{
				return string.Empty;
			}

			// Get file version
			System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(appPath);
			// FileVersion is null when the executable carries no version information, which gives
			// an empty string rather than null.
			if (fileVersion == null || fileVersion.FileVersion == null)
			{
				return string.Empty;
			}

			return fileVersion.FileVersion.Replace(',', '.');
		}

		#endregion
	}
}
