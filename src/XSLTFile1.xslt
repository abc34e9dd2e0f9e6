<?xml version="1.0" encoding="utf-8"?>
<!-- 最早的排名历史记录表（第一行为表头：关键词、百度、360、搜狗）转为每个关键词一行 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <NewDataSet>
      <xsl:for-each select="//tr[position() &gt; 1]">
        <xsl:variable name="head" select="../tr[1]" />
        <Table>
          <关键词><xsl:value-of select="td[count($head/td[.='关键词']/preceding-sibling::td) + 1]" /></关键词>
          <baidu><xsl:value-of select="td[count($head/td[.='Baidu']/preceding-sibling::td) + 1]" /></baidu>
          <So360><xsl:value-of select="td[count($head/td[.='So360']/preceding-sibling::td) + 1]" /></So360>
          <sogou><xsl:value-of select="td[count($head/td[.='Sogou']/preceding-sibling::td) + 1]" /></sogou>
        </Table>
      </xsl:for-each>
    </NewDataSet>
  </xsl:template>
</xsl:stylesheet>
