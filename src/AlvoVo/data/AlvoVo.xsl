<?xml version="1.0" encoding="utf-8"?>
<!-- AlvoVo default translation: one XML message from the analyser (the frame between its Chksum
     comments, holding <sample>) to the result layout. requisitionid is the sample's ID parameter;
     every result parameter (<p> with name <n> and value <v>) is one Result. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/">
    <labresult>
      <xsl:for-each select="//sample">
        <patientinfo>
          <requisitionid><xsl:value-of select="smpinfo/p[n='ID']/v"/></requisitionid>
        </patientinfo>
        <Results>
          <xsl:for-each select="smpresults/p">
            <Result>
              <ResultType>AlvoVo</ResultType>
              <assayname><xsl:value-of select="n"/></assayname>
              <value><xsl:value-of select="v"/></value>
            </Result>
          </xsl:for-each>
        </Results>
      </xsl:for-each>
    </labresult>
  </xsl:template>
</xsl:stylesheet>
