/*
 * Handles the command that changes the rpm and speed ranges of an implement for one operation.
 * Handle restores the ImplementoOperacao aggregate by a composite identity made of implement and
 * operation. It converts the request's optional speeds into KilometrePerHour values and passes all
 * eight optional values to DefinirCaracteristicas. If the aggregate reports no change, nothing is
 * saved and no event is returned. Otherwise the aggregate is saved inside a unit of work and one
 * event echoing the request is returned.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Mathematics.Model.Dimensions.Speed;
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ImplementosOperacao
{
  internal sealed class CasoUsoAlterarCaracteristicasImplementoOperacao : CommandHandler<AlterarCaracteristicasImplementoOperacao>
  {
    private readonly RepositorioImplementoOperacao repositorioImplementoOperacao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;
    public CasoUsoAlterarCaracteristicasImplementoOperacao(RepositorioImplementoOperacao repositorioImplementoOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
      this.repositorioImplementoOperacao = repositorioImplementoOperacao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }
    public async Task<IEnumerable<EventMessage>> Handle(AlterarCaracteristicasImplementoOperacao request, CancellationToken cancellationToken)
    {
      IdentidadeOperacao identidadeOperacao = new IdentidadeOperacao(request.Operacao);
      IdentidadeImplemento identidadeImplemento = new IdentidadeImplemento(request.Implemento);
      // The record is keyed by the pair of implement and operation. A missing pair yields
      // ImplementoOperacaoNaoEncontrado carrying both raw ids.
      ImplementoOperacao implementoOperacao = await repositorioImplementoOperacao.Restaurar(new IdentidadeImplementoOperacao(identidadeImplemento, identidadeOperacao), cancellationToken).NoSync();
      if (implementoOperacao == null)
      {
        return Resultado.Evento(new ImplementoOperacaoNaoEncontrado(request.Implemento, request.Operacao));
      }
      // Rpm values pass through unchanged as nullable floats, and only the four speeds are given a
      // unit type.
      float? rpmMinimoTranslado = request.RpmMinimoTranslado;
      float? rpmMaximoTranslado = request.RpmMaximoTranslado;
      KilometrePerHour? velocidadeMinimaTranslado;
      // A missing speed stays null and a present one is wrapped, so 12.5 becomes new
      // KilometrePerHour(12.5). The same pattern repeats for each of the four speeds.
      if (!request.VelocidadeMinimaTranslado.HasValue) { velocidadeMinimaTranslado = null; } else velocidadeMinimaTranslado = new KilometrePerHour(request.VelocidadeMinimaTranslado.Value);
      KilometrePerHour? velocidadeMaximaTranslado;
      if (!request.VelocidadeMaximaTranslado.HasValue) { velocidadeMaximaTranslado = null; } else velocidadeMaximaTranslado = new KilometrePerHour(request.VelocidadeMaximaTranslado.Value);
      float? rpmMinimoTrabalho = request.RpmMinimoTrabalho;
      float? rpmMaximoTrabalho = request.RpmMaximoTrabalho;
      KilometrePerHour? velocidadeMinimaTrabalho;
      if (!request.VelocidadeMinimaTrabalho.HasValue) { velocidadeMinimaTrabalho = null; } else velocidadeMinimaTrabalho = new KilometrePerHour(request.VelocidadeMinimaTrabalho.Value);
      KilometrePerHour? velocidadeMaximaTrabalho;
      if (!request.VelocidadeMaximaTrabalho.HasValue) { velocidadeMaximaTrabalho = null; } else velocidadeMaximaTrabalho = new KilometrePerHour(request.VelocidadeMaximaTrabalho.Value);
      // The arguments give minimum and maximum for translado first, then for trabalho. Swapping a
      // minimum with its maximum would still compile, because each pair shares a type.
      DomainEventCollection eventos = implementoOperacao.DefinirCaracteristicas(rpmMinimoTranslado, rpmMaximoTranslado, velocidadeMinimaTranslado, velocidadeMaximaTranslado, rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho);
      if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;
      using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioImplementoOperacao.Salvar(implementoOperacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }
      // The event carries the request's raw floats, not the converted KilometrePerHour values, and
      // keeps any nulls as they were sent.
      return Resultado.Evento(new CaracteristicasImplementoOperacaoAlteradas(request.Implemento, request.Operacao, request.RpmMinimoTranslado, request.RpmMaximoTranslado, request.VelocidadeMinimaTranslado, request.VelocidadeMaximaTranslado, request.RpmMinimoTrabalho, request.RpmMaximoTrabalho, request.VelocidadeMinimaTrabalho, request.VelocidadeMaximaTrabalho));
    }
  }
}
