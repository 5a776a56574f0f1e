<?xml version="1.0" encoding="utf-8"?>
<!-- oxfordSCI default translation: the data XML of oxfordSCI.formatData to the result layout.
     requisitionid is the sample id; every analyte is one Result, typed by the sample type. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/data">
    <labresult>
      <xsl:for-each select="records/result">
        <patientinfo>
          <requisitionid><xsl:value-of select="sampleInfo/SampleID"/></requisitionid>
          <species><xsl:value-of select="sampleInfo/Species"/></species>
          <instrument><xsl:value-of select="sampleInfo/InstrumentID"/></instrument>
          <date><xsl:value-of select="sampleInfo/Date"/></date>
          <time><xsl:value-of select="sampleInfo/Time"/></time>
        </patientinfo>
        <Results>
          <xsl:for-each select="analyteResults/analyte">
            <Result>
              <ResultType><xsl:value-of select="../../sampleInfo/SampleType"/></ResultType>
              <assayname><xsl:value-of select="TestID"/></assayname>
              <value><xsl:value-of select="Result"/></value>
              <units><xsl:value-of select="Units"/></units>
              <flags><xsl:value-of select="Flags"/></flags>
            </Result>
          </xsl:for-each>
        </Results>
      </xsl:for-each>
    </labresult>
  </xsl:template>
</xsl:stylesheet>
