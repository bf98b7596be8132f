<?xml version="1.0"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes"/>
  <xsl:template match="Person">
    <Object>
      <xsl:for-each select="*">
        <Property Name="{local-name()}"><xsl:value-of select="."/></Property>
      </xsl:for-each>
    </Object>
  </xsl:template>
</xsl:stylesheet>
