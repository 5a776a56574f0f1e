<?xml version="1.0" encoding="utf-8"?>
<!-- NSBaseLink test translation (xml): a replayed rec_*.xml result message to the result layout.
     requisitionid is its requisition_number; every element holding an assay_name is one Result. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/">
    <labresult>
      <patientinfo>
        <requisitionid><xsl:value-of select="//requisition_number"/></requisitionid>
        <patientid><xsl:value-of select="//patient_id"/></patientid>
        <patientname><xsl:value-of select="//patient_name"/></patientname>
      </patientinfo>
      <Results>
        <xsl:for-each select="//*[assay_name]">
          <Result>
            <ResultType>Vetvision</ResultType>
            <assayname><xsl:value-of select="assay_name"/></assayname>
            <value><xsl:value-of select="value"/></value>
            <units><xsl:value-of select="units"/></units>
          </Result>
        </xsl:for-each>
      </Results>
    </labresult>
  </xsl:template>
</xsl:stylesheet>
