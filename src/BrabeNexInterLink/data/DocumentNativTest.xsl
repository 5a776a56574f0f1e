<?xml version="1.0" encoding="utf-8"?>
<!-- NSBaseLink test translation (rtf): a replayed rec_*.xml result message (result_20.dtd) as a plain RTF report. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>
  <xsl:template match="/">
    <xsl:text>{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Requisition: </xsl:text>
    <xsl:value-of select="//result/@requisition_number"/>
    <xsl:text>\par
</xsl:text>
    <xsl:for-each select="//result">
      <xsl:value-of select="concat(., '\par')"/>
      <xsl:text>
</xsl:text>
    </xsl:for-each>
    <xsl:text>}</xsl:text>
  </xsl:template>
</xsl:stylesheet>
