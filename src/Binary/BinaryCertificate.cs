/*
 * Plain data classes with public fields and no behavior, describing a certificate: a DigitalBoard
 * holds its identifying strings, expiry, repeat settings and flags, a DigitalBoardLocalData block
 * of colors and log settings, and a list of PersonalAuditStruct questions, each with its own list
 * of responses. AssesmentTag and SecondaryTagSetup carry similar repeat and log fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class DigitalInternalCert
{
    public List<String> Cert;
}

/// <summary>
/// DigitalBoard and DigitalBoardLocalData both declare Repeat and RptMode, and nothing here keeps
/// the two pairs in step, so any code that sets one copy must decide which copy is read back.
/// </summary>
public class DigitalBoard
{
    public DigitalBoardLocalData localData;
    public string TrackId;
    public string CorpID;
    public string dName;
    public string ExpDate;
    public string ExpTime;
    public int Repeat;
    public int RptMode;
    public bool SiteAssessment;
    public bool SiteLogEntry;
    public string timeStamp;
    public List<PersonalAuditStruct> pa;
    public string PTag;
    public bool CloudUpdate;
    public int PublicVersion;
    public int SafeSiteVersion;
    public bool SiteAccessControlMode;
    public int siteID;
}

public class PersonalAuditStruct
{
    public string q; /* Question */
    public int rt; /* Response Type */
    public List<personalAuditResponseStruct> r; /* Responses */
    public bool rq; /* Require Answer */
    public int lng; /* Link To Next Group */
}

public class personalAuditResponseStruct
{
    public string r; /* Response */
    public bool pos; /* Positive */
}

public class DigitalBoardLocalData
{
    
    public Color fgC;
    public Color bgC;
    public int iS;
    public string iC;
    public bool uC;
    public int Repeat;
    public int RptMode;
    public string LogData;
    public Color afgC;
    public Color abgC;
    public int aiS;
    public string aiC;
    public List<SecondaryTagSetup> SecondaryTag;
    public List<string> Language;
    
}

public class AssesmentTag
{
    public string ATag;
    public string dName;
    public string ExpDate;
    public string ExpTime;
    public string TrackId;
    public int Repeat;
    public int RptMode;
    public string timeStamp;
    public int TagType;
    public string LogEntry;
}

/// <summary>
/// Only this class carries Serializable, which matters to serializers such as BinaryFormatter that
/// require the attribute on every type in the graph.
/// </summary>
[Serializable]
public class SecondaryTagSetup
{
    public int Repeat;
    public int RptMode;
    public string LogData;
    public bool AssessmentTag;
    public bool LogbookTag;
}
