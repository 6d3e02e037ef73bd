<?xml version="1.0" encoding="utf-8"?>
<!-- Turns Errors.xml (DocumentElement with DeductionErrorList, ChallanErrorList or SalaryErrorList rows:
     RowNo, ColName, Description) into ErrorList.html, one table per list. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>

  <xsl:template match="/DocumentElement">
    <html>
      <head>
        <title>Error List</title>
      </head>
      <body>
        <h3>Error List</h3>
        <xsl:call-template name="List">
          <xsl:with-param name="title" select="'Deduction Errors'"/>
          <xsl:with-param name="rows" select="DeductionErrorList"/>
        </xsl:call-template>
        <xsl:call-template name="List">
          <xsl:with-param name="title" select="'Challan Errors'"/>
          <xsl:with-param name="rows" select="ChallanErrorList"/>
        </xsl:call-template>
        <xsl:call-template name="List">
          <xsl:with-param name="title" select="'Salary Errors'"/>
          <xsl:with-param name="rows" select="SalaryErrorList"/>
        </xsl:call-template>
      </body>
    </html>
  </xsl:template>

  <xsl:template name="List">
    <xsl:param name="title"/>
    <xsl:param name="rows"/>
    <xsl:if test="$rows">
      <h4><xsl:value-of select="$title"/></h4>
      <table border="1" cellpadding="3" cellspacing="0">
        <tr>
          <th>Row No</th>
          <th>Column</th>
          <th>Description</th>
        </tr>
        <xsl:for-each select="$rows">
          <tr>
            <td><xsl:value-of select="RowNo"/></td>
            <td><xsl:value-of select="ColName"/></td>
            <td><xsl:value-of select="Description"/></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
