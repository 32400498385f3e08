/*
 * Counts, for a company or a work front, the rows that name its identity across the tables each
 * handler lists, through Contar's single summed query.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasEmpresa, SomaReferenciasEmpresa>,
        QueryHandler<ObterSomaReferenciasFrenteTrabalho, SomaReferenciasFrenteTrabalho>
    {
        /// <summary>
        /// Six tables, each filtered on its empresa column; for example, 2 fazenda rows, 10 pessoa
        /// rows and 1 implemento row give 13.
        /// </summary>
        public async Task<SomaReferenciasEmpresa> Handle(ObterSomaReferenciasEmpresa request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "fazenda.empresa", "pessoa.empresa", "turno.empresa", "veiculo.empresa", "dispositivo.empresa", "implemento.empresa").NoSync());

        /// <summary>
        /// Counts veiculo and dispositivo rows plus the three frente_trabalho_* link tables, all on
        /// their frentetrabalho column.
        /// </summary>
        public async Task<SomaReferenciasFrenteTrabalho> Handle(ObterSomaReferenciasFrenteTrabalho request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "veiculo.frentetrabalho", "dispositivo.frentetrabalho",
                "frente_trabalho_planejamento.frentetrabalho", "frente_trabalho_micro_planejamento.frentetrabalho",
                "frente_trabalho_ordem_servico.frentetrabalho").NoSync());
    }
}
