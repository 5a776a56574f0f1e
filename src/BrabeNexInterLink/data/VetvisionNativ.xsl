<?xml version="1.0" encoding="utf-8"?>
<!-- NSIdexx default translation: a result message from the lab station (result_20.dtd) to the result layout.
     requisitionid is the results' requisition_number; every result element is one Result (the message names no assay). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/">
    <labresult>
      <patientinfo>
        <requisitionid><xsl:value-of select="//result/@requisition_number"/></requisitionid>
        <station><xsl:value-of select="//header/from_application_id"/></station>
        <messageid><xsl:value-of select="/message/@message_id"/></messageid>
      </patientinfo>
      <Results>
        <xsl:for-each select="//result">
          <Result>
            <ResultType>Vetvision</ResultType>
            <assayname/>
            <value><xsl:value-of select="."/></value>
          </Result>
        </xsl:for-each>
      </Results>
    </labresult>
  </xsl:template>
</xsl:stylesheet>
