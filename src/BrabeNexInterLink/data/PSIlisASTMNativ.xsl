<?xml version="1.0" encoding="utf-8"?>
<!-- PSIlisASTM default translation: vettest XML (ABCpDataTool.HL7Converte) to the result layout.
     requisitionid is the order's specimen id (O field 2); every R record of this patient is one Result, typed by the sender (H field 4). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/vettest">
    <labresult>
      <patientinfo>
        <requisitionid><xsl:value-of select="patientinfo/SpecialField2"/></requisitionid>
        <patientid><xsl:value-of select="patientinfo/PatientId"/></patientid>
        <labpatientid><xsl:value-of select="patientinfo/LabPatientId"/></labpatientid>
        <sender><xsl:value-of select="concat(patientinfo/SubSenderName, patientinfo/SenderName[not(*)])"/></sender>
        <timestamp><xsl:value-of select="patientinfo/TimeStamp"/></timestamp>
      </patientinfo>
      <Results>
        <xsl:for-each select="Results/Result">
          <Result>
            <ResultType><xsl:value-of select="concat(/vettest/patientinfo/SubSenderName, /vettest/patientinfo/SenderName[not(*)])"/></ResultType>
            <assayname><xsl:value-of select="assayname"/></assayname>
            <value><xsl:value-of select="Value"/></value>
            <units><xsl:value-of select="units"/></units>
            <refrange><xsl:value-of select="refrange"/></refrange>
            <flag><xsl:value-of select="AbnormalFlag"/></flag>
          </Result>
        </xsl:for-each>
      </Results>
    </labresult>
  </xsl:template>
</xsl:stylesheet>
