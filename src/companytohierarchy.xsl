<?xml version="1.0"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes"/>
  <xsl:template match="/Object">
    <Company>
      <xsl:for-each select="Property">
        <xsl:element name="{@Name}"><xsl:value-of select="."/></xsl:element>
      </xsl:for-each>
    </Company>
  </xsl:template>
</xsl:stylesheet>
